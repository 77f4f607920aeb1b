/*
 * Click event sent under the "ui_click" name that adds the server name, connection mode and
 * protocol to the IUIClickEvent fields.
 */
using Foundation.Tracking;
using Foundation.Tracking.Declarative;

namespace Vpn.Client.Interface.Tracking.Rating
{
#pragma warning disable 612
    [EventMetadata("ui_click")]
    public interface IConnectionRatingUIClickEvent : IMetaEvent<IConnectionRatingUIClickEvent>, IUIClickEvent
    {
        string ServerName { get; set; }

        /// <summary>
        /// "Protocol: {Stealth || Turbo || Secure}"
        /// </summary>
        string Mode { get; set; }

        /// <summary>
        /// Protocol short string(UDP/TCP)
        /// </summary>
        string Protocol { get; set; }
    }
#pragma warning restore 612
}
