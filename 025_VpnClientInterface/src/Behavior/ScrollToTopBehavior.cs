/*
 * Scrolls the attached ScrollViewer to its top once it has loaded.
 */
namespace Vpn.Client.Interface.Behavior
{
    public class ScrollToTopBehavior : BehaviorBase<System.Windows.Controls.ScrollViewer>
    {
        protected override void OnLoaded() => this.AssociatedObject.ScrollToTop();
    }
}
