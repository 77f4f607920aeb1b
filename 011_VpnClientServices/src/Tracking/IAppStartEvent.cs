/*
 * Declarative tracking event named app_start whose attribute metadata maps Reason to the m_reason
 * property and Details to notes; the event is also cloneable and serializable.
 */
namespace Vpn.Client.Services.Tracking
{
    using System.Runtime.Serialization;
    using Foundation.Common;
    using Foundation.Common.Data;
    using Foundation.Common.Data.Declarative;
    using Foundation.Tracking;
    using Foundation.Tracking.Declarative;

    [EventMetadata("app_start")]
    public interface IAppStartEvent : IMetaEvent<IAppStartEvent>, ICloneable<IAppStartEvent>, ISerializable
    {
        [PropertyMetadata("m_reason")]
        string Reason { get; set; }

        [PropertyMetadata("notes")]
        DynamicBag Details { get; set; }
    }
}
