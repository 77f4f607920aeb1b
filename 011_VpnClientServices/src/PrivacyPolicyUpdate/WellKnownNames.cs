/*
 * Key of the stored entry for when the privacy popup last showed.
 */
namespace Vpn.Client.Services.PrivacyPolicyUpdate
{
    internal static class WellKnownNames
    {
        public const string LastPrivacyPolicyPopupShownTimeEntryKey = "LastPrivacyPolicyPopupShownTime";
    }
}
