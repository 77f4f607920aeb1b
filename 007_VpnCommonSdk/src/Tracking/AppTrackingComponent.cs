using Foundation.Annotations;
using Foundation.Composition;
using Foundation.Tracking;

namespace Vpn.Common.Sdk.Tracking
{
    /// <summary>
    /// Registers the application's event tracker over the registered tracker providers (also as the
    /// flushable tracker that error reporting flushes) and the appenders of the global properties.
    /// </summary>
    public sealed class AppTrackingComponent : ICompositionComponent
    {
        public void Register(ICompositionRegistrar registrar)
        {
            Check.NotNull(registrar, nameof(registrar));

            registrar.RegisterSingleton<IEventTracker, IFlushableEventTracker, AppEventTracker>();
            registrar.AppendToSingletonCollection<IContainerScopeService, GlobalPropertiesAppender>();
            registrar.AppendToSingletonCollection<IContainerScopeService, UcrExperimentsSuperPropertyAppender>();
        }
    }
}
