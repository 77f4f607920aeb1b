/*
 * Click event that keeps the "ui_click" name and every IUIClickEvent field, adding an Error
 * string.
 */
using Foundation.Tracking;
using Foundation.Tracking.Declarative;

namespace Vpn.Client.Interface.Tracking
{
    [EventMetadata("ui_click")]
    public interface IUIClickWithErrorEvent : IMetaEvent<IUIClickWithErrorEvent>, IUIClickEvent
    {
        string Error { get; set; }
    }
}
