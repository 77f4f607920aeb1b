/*
 * Shows a Prism interaction request as a balloon on the associated taskbar icon. Text content
 * becomes a standard info balloon under the request title. UI element content is shown as a custom
 * balloon that fades in. Any other content shows the title with an empty message. Parameters that
 * are not interaction request arguments are ignored.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using Hardcodet.Wpf.TaskbarNotification;
using Prism.Interactivity.InteractionRequest;

namespace Vpn.Client.Interface.Behavior
{
    public class ShowBalloonTriggerAction : System.Windows.Interactivity.TriggerAction<TaskbarIcon>
    {
        protected override void Invoke(object parameter)
        {
            if (parameter is InteractionRequestedEventArgs e)
            {
                switch (e.Context.Content)
                {
                    case string content:
                        this.AssociatedObject.ShowBalloonTip(e.Context.Title, content, BalloonIcon.Info);
                        break;
                    case UIElement customContent:
                        this.AssociatedObject.ShowCustomBalloon(customContent, PopupAnimation.Fade, null);
                        break;
                    default:
                        this.AssociatedObject.ShowBalloonTip(e.Context.Title, string.Empty, BalloonIcon.Info);
                        break;
                }
            }
        }
    }
}
