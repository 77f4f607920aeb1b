/*
 * Tracking event named "gdpr_pptos" by its EventMetadata attribute, carrying only a free-text
 * Notes field.
 */
using Foundation.Tracking;
using Foundation.Tracking.Declarative;

namespace Vpn.Client.Interface.Tracking
{
    [EventMetadata("gdpr_pptos")]
    public interface IGdprPPTosEvent : IMetaEvent<IGdprPPTosEvent>
    {
        string Notes { get; set; }
    }
}
