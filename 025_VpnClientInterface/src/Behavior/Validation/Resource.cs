namespace Vpn.Client.Interface.Behavior.Validation
{
    /// <summary>
    /// Messages of the card validation rules.
    /// </summary>
    internal static class Resource
    {
        public const string ValidateTextWrongDate = "Wrong date";

        public const string ValidateTextExpiredCreditCard = "Your card has expired";

        public const string ValidateTextNotTwoDigitsYear = "Year must have two digits";
    }
}
