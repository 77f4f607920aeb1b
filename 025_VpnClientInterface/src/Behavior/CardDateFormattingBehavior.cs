/*
 * Shapes a text box's input into a card expiry date of the form MM/YY. Input is narrowed first:
 * spaces, non-digit text and paste are blocked, and any selection is collapsed. On each text
 * change the digits are split into a two-digit month and the rest as the year, rejoined with a
 * slash and written back inside a change block, and the caret is placed from the last edit. The
 * last accepted month, year, text and caret are kept, so the change raised by the write-back
 * matches the stored text and only restores the caret.
 */
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace Vpn.Client.Interface.Behavior
{
    public class CardDateFormattingBehavior : Behavior<TextBox>
    {
        /// <summary>
        /// Last accepted tokens and caret; the month and year also serve as fallbacks when a new
        /// token grows past two digits.
        /// </summary>
        private string _lastGoodMonthDate;
        private string _lastGoodYearDate;
        private string _lastGoodFormattedDate;
        private int _lastGoodCursorLocation;

        public CardDateFormattingBehavior()
        {
            _lastGoodMonthDate = string.Empty;
            _lastGoodYearDate = string.Empty;
            _lastGoodFormattedDate = string.Empty;
        }

        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.PreviewKeyDown += OnPreviewKeyDown;
            AssociatedObject.PreviewTextInput += OnPreviewTextInput;
            AssociatedObject.TextChanged += OnTextChanged;
            AssociatedObject.SelectionChanged += OnSelectionChanged;
            CommandManager.AddPreviewExecutedHandler(AssociatedObject, OnPreviewExecuted);
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            CommandManager.RemovePreviewExecutedHandler(AssociatedObject, OnPreviewExecuted);
            AssociatedObject.PreviewKeyDown -= OnPreviewKeyDown;
            AssociatedObject.PreviewTextInput -= OnPreviewTextInput;
            AssociatedObject.TextChanged -= OnTextChanged;
            AssociatedObject.SelectionChanged -= OnSelectionChanged;
        }

        private static void OnPreviewKeyDown(object d, KeyEventArgs e)
        {
            // Space is blocked at key level because a TextBox does not deliver it through
            // PreviewTextInput, so the digit filter below would not catch it.
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
        }

        private static void OnPreviewTextInput(object d, TextCompositionEventArgs e)
        {
            if (!Regex.IsMatch(e.Text, "^[0-9]+$"))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Cancelling Paste at the command level means only typed digits can enter, which the caret
        /// arithmetic below relies on.
        /// </summary>
        private static void OnPreviewExecuted(object d, ExecutedRoutedEventArgs e)
        {
            if (e.Command == ApplicationCommands.Paste)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// The slash appears once the month is complete: "1" stays "1", "12" with no year becomes
        /// "12/", and "12" with "5" becomes "12/5".
        /// </summary>
        private static string GetFormattedDate(string month, string year)
        {
            if (string.IsNullOrWhiteSpace(year) && month.Length < 2)
            {
                return month;
            }

            return month + @"/" + year;
        }

        private void OnTextChanged(object d, TextChangedEventArgs e)
        {
            // A false result means the text equals our own last write-back, so no reformatting is
            // needed.
            if (ReturnToLastValueAndExecute(AssociatedObject.Text))
            {
                var (month, year) = ExtractDateTokens(AssociatedObject.Text);
                var date = GetFormattedDate(month, year);

                // Stored before Text is assigned, so the TextChanged raised by the assignment
                // compares equal and is ignored.
                _lastGoodMonthDate = month;
                _lastGoodYearDate = year;
                _lastGoodFormattedDate = date;

                using (AssociatedObject.DeclareChangeBlock())
                {
                    AssociatedObject.Text = date;
                    MoveCarretToChanges(e.Changes);
                }

                if (AssociatedObject.Text.Length == 7)
                {
                    var tRequest = new TraversalRequest(FocusNavigationDirection.Next);
                    AssociatedObject.MoveFocus(tRequest);
                }
            }
        }

        private void MoveCarretToChanges(System.Collections.Generic.IEnumerable<TextChange> changes)
        {
            // Only the last change positions the caret. When a change both removes and adds text,
            // the addition rule wins because it is applied second.
            var lastChange = changes.Last();

            var newCaretLoc = 0;

            if (lastChange.RemovedLength != 0)
            {
                // A deletion that starts within offsets 2 to 4, around the slash, puts the caret
                // at 2, just after the month.
                newCaretLoc = (lastChange.Offset >= 2 && lastChange.Offset <= 4) ? 2 : lastChange.Offset;
            }

            if (lastChange.AddedLength != 0)
            {
                newCaretLoc = lastChange.Offset + lastChange.AddedLength;

                // An addition that ends at offset 2, 3 or 4 sends the caret to 5, the end of a
                // full MM/YY.
                if (newCaretLoc > 1 && newCaretLoc < 5)
                {
                    newCaretLoc = 5;
                }
            }

            AssociatedObject.CaretIndex = newCaretLoc;
            _lastGoodCursorLocation = newCaretLoc;
        }

        private bool ReturnToLastValueAndExecute(string date)
        {
            if (_lastGoodFormattedDate == date)
            {
                AssociatedObject.CaretIndex = _lastGoodCursorLocation;

                return false;
            }

            return true;
        }

        private (string month, string year) ExtractDateTokens(string date)
        {
            // With the slash removed, a leading two-digit capture splits the text into parts. For
            // example, "1225" gives "", "12" and "25", and "12" gives "", "12" and "".
            var digits = Regex.Split(date.Replace("/", string.Empty), @"(^\d{2})");

            // A single digit or empty text does not match the capture, so the split gives one part
            // that holds it as the month, with no year.
            var month = (digits.Length > 1 ? digits[1] : digits[0]).Trim();
            var year = digits.Length > 2 ? digits[2].Trim() : string.Empty;

            // A month or year longer than two digits reverts to the last good value. For example,
            // "12/255" keeps the year "25".
            month = month.Length > 2 ? _lastGoodMonthDate : month;
            year = year.Length > 2 ? _lastGoodYearDate : year;

            return (month, year);
        }

        private void OnSelectionChanged(object d, RoutedEventArgs e)
        {
            // Any selection is collapsed at once, so edits always happen at a caret rather than
            // replacing a selected range.
            e.Handled = true;

            if (AssociatedObject.SelectionLength != 0)
            {
                AssociatedObject.SelectionLength = 0;
            }
        }
    }
}
