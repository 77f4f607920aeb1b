/*
 * Keeps the boolean "traffic diverted" value provider in step with the connection state.
 * Initialize subscribes to connection-state-changed callbacks, and each callback writes whether
 * the new state is Connected. The subscription is kept in a list so Dispose can end it.
 */
using Foundation.Annotations;
using Foundation.Common;
using Foundation.Common.Data;
using Foundation.Common.Reactive;
using Foundation.Composition;
using Foundation.Rpc.Client;
using NLog;
using System;
using System.Collections.Generic;
using Vpn.Common.Rpc;
using Vpn.Common.Rpc.Callbacks;

namespace Vpn.Client.Sdk
{
    /// <summary>
    /// Updates the traffic diversion value whenever the connection state changes.
    /// </summary>
    internal sealed class TrafficDivertedValuableUpdateService : IContainerScopeService, IDisposable
    {
        private static readonly ILogger Logger;
        private readonly IValueProvider<Bool> _trafficDivertedValueProvider;
        private readonly ICallbackObservable _callbackObservable;
        private readonly List<IDisposable> _disposables;

        /// <summary>
        /// Initializes a new instance of the <see cref="TrafficDivertedValuableUpdateService" /> class.
        /// </summary>
        public TrafficDivertedValuableUpdateService(IValueProviderCatalog valueProviderCatalog, ICallbackObservable callbackObservable)
        {
            Check.NotNull(valueProviderCatalog, nameof(valueProviderCatalog));
            Check.NotNull(callbackObservable, nameof(callbackObservable));

            // The provider is resolved once here by name, so every later callback writes to this
            // same instance.
            _trafficDivertedValueProvider = valueProviderCatalog.Get<Bool>(ValueProviders.IsTrafficDivertedValueProviderName);
            _callbackObservable = callbackObservable;
            _disposables = new List<IDisposable>();
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public void Initialize()
        {
            // Calling Initialize again adds a second subscription, and both would then write the
            // value on every callback.
            _disposables.Add(_callbackObservable.GetObservable<ConnectionStateChangedCallback>().Subscribe(HandleConnectionStateChangedCallback));
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            _disposables.ForEach(disposable => disposable.Dispose());
            // Clearing after disposing means a repeated Dispose call finds nothing to dispose
            // again.
            _disposables.Clear();
        }

        private void HandleConnectionStateChangedCallback(ConnectionStateChangedCallback e)
        {
            // Example: a callback with ConnectionState.Connected sets true, and any other state
            // sets false. A refused write is only logged as a warning.
            if (!_trafficDivertedValueProvider.TrySetValue((Bool)(e.ConnectionState == ConnectionState.Connected)))
            {
                Logger.Warn(@"Failed to update the 'traffic diverted' value.");
            }
        }

        static TrafficDivertedValuableUpdateService()
        {
            Logger = LogManager.GetCurrentClassLogger();
        }
    }
}
