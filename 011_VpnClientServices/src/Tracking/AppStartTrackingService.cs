/*
 * Records an app-start event with the caller's reason and, in its details bag, the instance-id
 * version read from the system data container. The version provider is built once in the
 * constructor, and each TrackAppStart call reads its Value and hands one new event to the meta
 * event tracker.
 */
using Foundation.Annotations;
using Foundation.Common;
using Foundation.Common.Data;
using Foundation.Common.Security.Instance;
using Foundation.Sdk;
using Foundation.Tracking;

namespace Vpn.Client.Services.Tracking
{
    internal sealed class AppStartTrackingService : IAppStartTrackingService
    {
        private readonly IMetaEventTracker m_eventTracker;
        private readonly IValueProvider<byte> m_instanceIdVersionProvider;

        public AppStartTrackingService(IDataContainerCatalog dataContainerCatalog, IMetaEventTracker eventTracker)
        {
            Check.NotNull(dataContainerCatalog, nameof(dataContainerCatalog));
            Check.NotNull(eventTracker, nameof(eventTracker));

            m_eventTracker = eventTracker;
            // The provider is created once here, so later calls only read its current Value.
            m_instanceIdVersionProvider = InstanceIdVersionFactory.CreateVersionProvider(dataContainerCatalog.SystemDataContainer);
        }

        public void TrackAppStart(string reason)
        {
            IAppStartEvent appStartEvent = DataContract.Create<IAppStartEvent>();

            appStartEvent.Reason = reason;
            appStartEvent.Details = new DynamicBag()
            {
                ["InstanceIdVersion"] = m_instanceIdVersionProvider.Value
            };
            
            m_eventTracker.Track(appStartEvent);
        }
    }
}
