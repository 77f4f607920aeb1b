/*
 * Shuts down the SDK's service registry. Execute first tries asynchronous disposal and falls back
 * to synchronous disposal when that returns false. It logs a warning when neither applies and info
 * otherwise. Exceptions thrown during disposal are logged rather than rethrown.
 */
using Foundation.Annotations;
using Foundation.Common;
using Foundation.Composition;
using NLog;
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace Vpn.Client.Sdk
{
    /// <summary>
    /// Manages the shutdown of the service registry of the SDK.
    /// </summary>
    internal sealed class ServiceRegistryFinalizer : IServiceRegistryFinalizer
    {
        private static readonly ILogger Logger;
        private readonly IServiceRegistry _registry;

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceRegistryFinalizer"/> class.
        /// </summary>
        /// <param name="registry">The service registry.</param>
        public ServiceRegistryFinalizer(IServiceRegistry registry)
        {
            _registry = Check.NotNull(registry, nameof(registry));
        }

        private IServiceRegistry Registry => _registry;

        /// <summary>
        /// Executes the finalizer.
        /// </summary>
        public async Task Execute()
        {
            Logger.Trace(CultureInfo.InvariantCulture, Resources.ExecutingFinalizerTrc, GetType().Name);
            try
            {
                // TryDispose is evaluated only when TryAsyncDispose returns false, because &&
                // short-circuits, so the synchronous path is a fallback, not a second disposal.
                if (!await Disposable.TryAsyncDispose(Registry).ConfigureAwait(false)
                    && !Disposable.TryDispose(Registry))
                {
                    Logger.Warn(CultureInfo.InvariantCulture, Resources.FinalizationFailedWrn, GetType().Name);
                }
                else
                {
                    Logger.Info(CultureInfo.InvariantCulture, Resources.FinalizationSucceededInf, GetType().Name);
                }
            }
            catch (Exception e)
            {
                // Uses the same warning resource text as the failed case, but at error level with
                // the exception attached.
                Logger.Error(e, CultureInfo.InvariantCulture, Resources.FinalizationFailedWrn, GetType().Name);
            }
        }

        /// <summary>
        /// The static constructor creates the class logger once for the type, before first use.
        /// </summary>
        static ServiceRegistryFinalizer()
        {
            Logger = LogManager.GetCurrentClassLogger();
        }
    }
}
