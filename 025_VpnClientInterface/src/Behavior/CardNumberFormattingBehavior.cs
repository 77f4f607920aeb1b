/*
 * Groups a card number into space-separated digit blocks as the user types: fours in general, and
 * 4-6-5 when the number starts with 34 or 37. On each change the whole text is first checked by
 * the card number validation rule and reverted to the last good text if rejected. Otherwise spaces
 * are stripped, the digits are regrouped and written back, and the caret is recomputed. The last
 * good text and caret persist between changes, so the change raised by the write-back compares
 * equal and only restores the caret.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;
using Vpn.Client.Interface.Behavior.Validation;

namespace Vpn.Client.Interface.Behavior
{
    public class CardNumberFormattingBehavior : Behavior<TextBox>
    {
        private string _lastGoodDate;
        private int _lastGoodCursorLocation;

        public CardNumberFormattingBehavior()
        {
            _lastGoodDate = string.Empty;
        }

        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.PreviewKeyDown += OnPreviewKeyDown;
            AssociatedObject.TextChanged += OnTextChanged;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            AssociatedObject.PreviewKeyDown -= OnPreviewKeyDown;
            AssociatedObject.TextChanged -= OnTextChanged;
        }

        private void OnTextChanged(object d, TextChangedEventArgs e)
        {
            var textBox = AssociatedObject;

            // Equal text marks an echo of our own write-back or rollback, so only the caret is put
            // back.
            if (_lastGoodDate.Equals(textBox.Text, System.StringComparison.OrdinalIgnoreCase))
            {
                textBox.CaretIndex = _lastGoodCursorLocation;
                AssociatedObject.Text = AssociatedObject.Text; // force logic

                return;
            }

            if (!IsValid(textBox.Text))
            {
                // Assigning the old text raises another TextChanged, which then takes the
                // equal-text branch above.
                textBox.Text = _lastGoodDate;

                AssociatedObject.Text = AssociatedObject.Text; // force logic

                return;
            }

            var date = textBox.Text;

            using (textBox.DeclareChangeBlock())
            {
                foreach (var change in e.Changes)
                {
                    // The caret goes just after each change's inserted text; with several changes,
                    // the last one decides.
                    _lastGoodCursorLocation = change.Offset + change.AddedLength;

                    // A single grouping space deleted, such as by a backspace over the space,
                    // also removes the digit before it. Without this, the space
                    // would be re-inserted and the backspace would appear to do nothing.
                    if (_lastGoodCursorLocation > 0 && change.RemovedLength == 1 && change.Offset > 0 && _lastGoodDate.Length > change.Offset && _lastGoodDate[change.Offset] == ' ')
                    {
                        date = date.Remove(change.Offset - 1, 1); 
                        _lastGoodCursorLocation--;
                    }
                }

                // Spaces come out before regrouping, so the groups always restart from the first
                // digit whatever was edited.
                date = date.Replace(@" ", string.Empty);

                date = InsertSpacesInGroup(date);

                // If the character before the caret is now a grouping space, the caret steps past
                // it. For example, typing "2" after "4111" gives caret 5 and text "4111 2", and
                // the caret moves to 6.
                var index = _lastGoodCursorLocation - 1;

                if (index >= 0 && date.Length > index && date[index] == ' ')
                {
                    _lastGoodCursorLocation++;
                }

                _lastGoodDate = date;
                textBox.Text = _lastGoodDate;
                textBox.CaretIndex = _lastGoodCursorLocation;
            }
        }

        private string InsertSpacesInGroup(string s)
        {
            if (IsAmex(s))
            {
                return InsertSpacesForAmex(s);
            }

            // Spaces are inserted from the rightmost position leftward, so the earlier indices
            // stay valid. For example, 16 digits get spaces at 12, 8 and 4, while 8 digits get one
            // at 4 and no trailing space.
            for (int i = (s.Length - 1) / 4; i > 0; i--)
            {
                s = s.Insert(i * 4, @" ");
            }

            return s;
        }

        private string InsertSpacesForAmex(string s)
        {
            // Positions 4 and 11 give the 4-6-5 layout, such as "3782 822463 10005". The loop
            // stops when no digit follows a position, so a trailing space is never added.
            foreach (var index in new[] { 4, 11 })
            {
                if (s.Length - 1 < index)
                {
                    break;
                }

                s = s.Insert(index, @" ");
            }

            return s;
        }

        private void OnPreviewKeyDown(object d, KeyEventArgs e)
        {
            // Block spaces as they are inserted programmatically
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
        }

        private bool IsValid(string s)
        {
            // The text checked here still includes its grouping spaces.
            return CardNumberValidationRule.IsLengthDoesNotExceedLimit(s);
        }

        private bool IsAmex(string s)
        {
            return s.StartsWith(@"34") || s.StartsWith(@"37");
        }
    }
}
