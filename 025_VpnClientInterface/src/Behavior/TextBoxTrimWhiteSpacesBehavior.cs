/*
 * Removes leading and trailing space characters from a text box as the user types and keeps the
 * caret index it had before. The handler is attached and detached only when a text box is
 * associated.
 */
using System;
using System.Windows.Controls;

namespace Vpn.Client.Interface.Behavior
{
    public class TextBoxTrimWhiteSpacesBehavior : BehaviorBase<TextBox>
    {
        protected override void OnAttach()
        {
            base.OnAttach();
            var textBox = this.AssociatedObject;
            if (textBox != null)
            {
                textBox.TextChanged += this.OnTextChanged;
            }
        }

        private void OnTextChanged(object d, TextChangedEventArgs e)
        {
            if (this.AssociatedObject.Text.StartsWith(" ", StringComparison.InvariantCulture) ||
                this.AssociatedObject.Text.EndsWith(" ", StringComparison.InvariantCulture))
            {
                var currentCaretIndex = this.AssociatedObject.CaretIndex;
                // Only the space character is trimmed, not tabs. Setting Text raises TextChanged
                // again, but the new text no longer starts or ends with a space, so that second
                // pass changes nothing.
                this.AssociatedObject.Text = this.AssociatedObject.Text.Trim(' ');
                this.AssociatedObject.CaretIndex = currentCaretIndex;
            }
        }

        protected override void OnDetach()
        {
            base.OnDetach();
            var textBox = this.AssociatedObject;
            if (textBox != null)
            {
                textBox.TextChanged -= this.OnTextChanged;
            }
        }
    }
}
