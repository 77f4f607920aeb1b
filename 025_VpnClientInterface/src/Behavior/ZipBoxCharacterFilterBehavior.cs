/*
 * Accepts every text, so no edit is ever reverted.
 */
namespace Vpn.Client.Interface.Behavior
{
    public sealed class ZipBoxCharacterFilterBehavior : TextBoxCharacterFilterBehavior
    {
        protected override bool IsValid(string text) => true;
    }
}
