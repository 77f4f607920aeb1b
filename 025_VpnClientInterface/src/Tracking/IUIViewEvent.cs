/*
 * Tracking event named "ui_view" that records a view by its placement and notes.
 */
using Foundation.Tracking;
using Foundation.Tracking.Declarative;

namespace Vpn.Client.Interface.Tracking
{
    [EventMetadata("ui_view")]
    public interface IUIViewEvent : IMetaEvent<IUIViewEvent>
    {
        string Notes { get; set; }
        string Placement { get; set; }
    }
}
