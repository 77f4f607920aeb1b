/*
 * Moves keyboard focus to the attached element each time it becomes visible, using the base
 * behavior's visibility hook.
 */
using System.Windows;

namespace Vpn.Client.Interface.Behavior
{
    public class AutoFocusBehavior : BehaviorBase<FrameworkElement>
    {
        protected override void OnIsVisibleChanged()
        {
            if (AssociatedObject.IsVisible)
            {
                AssociatedObject.Focus();
            }
        }
    }
}
