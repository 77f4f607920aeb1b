/*
 * Click event that keeps the "ui_click" name and the IUIClickEvent fields, adding an Enabled flag.
 */
using Foundation.Tracking;
using Foundation.Tracking.Declarative;

namespace Vpn.Client.Interface.Tracking
{
    [EventMetadata("ui_click")]
    public interface IUISwitchClickEvent : IMetaEvent<IUISwitchClickEvent>, IUIClickEvent
    {
        bool Enabled { get; set; }
    }
}
