/*
 * Serves as a base behavior that rejects any text box edit whose text fails the subclass's IsValid
 * test. On a rejected edit it restores the last accepted text and caret position. Each TextChanged
 * event either records the new text and caret as accepted or puts the saved values back. OnChanged
 * then receives the last accepted text in every case.
 */
using System;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace Vpn.Client.Interface.Behavior
{
    public abstract class TextBoxCharacterFilterBehavior : Behavior<TextBox>
    {
        private int LastCaretPosition;
        private string LastSavedText;

        protected abstract bool IsValid(string text);

        protected virtual void OnChanged(string text)
        {
        }

        protected TextBoxCharacterFilterBehavior()
        {
            this.LastSavedText = string.Empty;
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.TextChanged += this.OnTextChanged;
        }

        private void OnTextChanged(object d, TextChangedEventArgs e)
        {
            // Text equal to the saved text, ignoring case, counts as unchanged, and only the caret
            // is reset. This branch also handles the TextChanged raised by the restore below.
            if (string.Equals(this.AssociatedObject.Text, this.LastSavedText, StringComparison.OrdinalIgnoreCase))
            {
                this.AssociatedObject.CaretIndex = this.LastCaretPosition;
            }
            else if (!this.IsValid(this.AssociatedObject.Text))
            {
                this.AssociatedObject.Text = this.LastSavedText;
                this.AssociatedObject.CaretIndex = this.LastCaretPosition;
            }
            else
            {
                // The caret is saved together with the text so a later rejected edit can put it
                // back.
                this.LastSavedText = this.AssociatedObject.Text;
                this.LastCaretPosition = this.AssociatedObject.CaretIndex;
            }

            this.OnChanged(this.LastSavedText);
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            this.AssociatedObject.TextChanged -= this.OnTextChanged;
        }
    }
}
