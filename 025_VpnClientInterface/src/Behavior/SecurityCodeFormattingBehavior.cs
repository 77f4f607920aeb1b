/*
 * Limits a text box to at most four digits and moves keyboard focus to the next control as soon as
 * four have been entered.
 */
using System.Text.RegularExpressions;
using System.Windows.Input;
using Foundation.Annotations;

namespace Vpn.Client.Interface.Behavior;

public class SecurityCodeFormattingBehavior : TextBoxCharacterFilterBehavior
{
    /// <summary>
    /// Allows zero to four ASCII digits, so an empty box is also accepted.
    /// </summary>
    private static readonly Regex Re = new(@"^([0-9]{0,4})$", RegexOptions.Compiled);

    protected override bool IsValid(string text) => Re.IsMatch(text);

    protected override void OnChanged(string text)
    {
        Check.NotNull(text, nameof(text));
        if (text.Length == 4)
        {
            this.AssociatedObject.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }
    }
}
