/*
 * Gives a text box keyboard focus each time it becomes visible and places the caret after its last
 * character.
 */
using System.Windows.Controls;

namespace Vpn.Client.Interface.Behavior
{
    public class TextBoxVisibilityAutoFocusBehavior : BehaviorBase<TextBox>
    {
        protected override void OnIsVisibleChanged()
        {
            if (this.AssociatedObject.IsVisible)
            {
                this.AssociatedObject.Focus();
                this.AssociatedObject.CaretIndex = this.AssociatedObject.Text.Length;
            }
        }
    }
}
