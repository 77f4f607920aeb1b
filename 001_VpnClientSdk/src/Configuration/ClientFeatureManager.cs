/*
 * Answers feature-flag queries by asking the local feature manager about keys it knows, and
 * otherwise asking the service over RPC. A communication failure during that RPC makes the feature
 * read as disabled. At construction it also subscribes to feature-changed callbacks from the
 * service and re-raises each one as the FeatureChanged event until disposed.
 */
using System;
using Foundation.Annotations;
using Foundation.Common.Reactive;
using Foundation.Rpc.Client;
using Foundation.Sdk.Features;
using Vpn.Client.Rpc;
using Vpn.Common.Rpc.Callbacks;
using Vpn.Common.Rpc.Queries;

namespace Vpn.Client.Sdk.Configuration
{
    internal sealed class ClientFeatureManager
        : IFeatureManager
        , IDisposable
    {
        private readonly IServiceManagement _serviceManagement;

        private readonly IFeatureManager _featureManager;

        private readonly IFeatureExistence _featureExistence;

        private readonly IDisposable _subscription;

        public ClientFeatureManager(
            [NotNull] IServiceManagement serviceManagement,
            [NotNull] ICallbackObservable callbackObservable,
            [NotNull] IFeatureManager featureManager,
            [NotNull] IFeatureExistence featureExistence)
        {
            Check.NotNull(serviceManagement, nameof(serviceManagement));
            Check.NotNull(callbackObservable, nameof(callbackObservable));
            Check.NotNull(featureManager, nameof(featureManager));
            Check.NotNull(featureExistence, nameof(featureExistence));

            _serviceManagement = serviceManagement;
            _featureManager = featureManager;
            _featureExistence = featureExistence;

            // Dispose ends this subscription; until then every FeatureChangedCallback from the
            // service is forwarded through OnNextFeatureChanged.
            _subscription = callbackObservable
                .GetObservable<FeatureChangedCallback>()
                .Subscribe(OnNextFeatureChanged);
        }

        public event EventHandler<FeatureChangedEventArgs> FeatureChanged;

        public void Dispose()
        {
            _subscription.Dispose();
        }

        public bool IsFeatureEnabled(FeatureKey featureKey)
        {
            // Local features take priority, so the remote query runs only for keys the existence
            // check rejects.
            if (_featureExistence.IsFeatureExist(featureKey))
            {
                return _featureManager.IsFeatureEnabled(featureKey);
            }

            try
            {
                // This is a blocking request whose answer comes back as a BooleanResponse wrapping
                // the flag.
                var response = _serviceManagement.Request<BooleanResponse>(
                    new IsFeatureEnabledQuery
                    {
                        FeatureKey = featureKey
                    });

                return response.Value;
            }
            catch (ServiceCommunicationException)
            {
                // A ServiceCommunicationException makes the feature read as disabled instead of
                // reaching the caller; any other exception still propagates.
                return false;
            }
        }

        private void OnNextFeatureChanged(FeatureChangedCallback response)
        {
            // No event is raised when no handler is attached; the callback's key and flag are
            // copied into the event args.
            FeatureChanged?.Invoke(this, new FeatureChangedEventArgs(response.FeatureKey, response.IsFeatureEnabled));
        }
    }
}
