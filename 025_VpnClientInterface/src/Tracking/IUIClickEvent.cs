/*
 * Tracking event named "ui_click" that describes a click by its notes, product SKU, placement and
 * action; the error, switch and rating click events extend it.
 */
using Foundation.Tracking;
using Foundation.Tracking.Declarative;

namespace Vpn.Client.Interface.Tracking
{
    [EventMetadata("ui_click")]
    public interface IUIClickEvent : IMetaEvent<IUIClickEvent>
    {
        string Notes { get; set; }
        string ProductSku { get; set; }
        string Placement { get; set; }
        string Action { get; set; }
    }
}
