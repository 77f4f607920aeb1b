/*
 * Holds an immutable snapshot of three timestamps for a privacy policy update: when the popup may
 * be enabled, when the policy takes effect, and when the popup was last shown.
 */
namespace Vpn.Client.Services.PrivacyPolicyUpdate
{
    using System;

    public sealed class PrivacyPolicyUpdateInfo
    {
        public static readonly PrivacyPolicyUpdateInfo Default;

        private readonly DateTimeOffset _EnableDate;

        private readonly DateTimeOffset _EffectiveDate;

        private readonly DateTimeOffset _LastShownDate;

        internal PrivacyPolicyUpdateInfo(DateTimeOffset enableDate, DateTimeOffset effectiveDate, DateTimeOffset lastShownDate)
        {
            _EnableDate = enableDate;
            _EffectiveDate = effectiveDate;
            _LastShownDate = lastShownDate;
        }

        public DateTimeOffset EnableDate => _EnableDate;

        public DateTimeOffset EffectiveDate => _EffectiveDate;

        public DateTimeOffset LastShownDate => _LastShownDate;

        static PrivacyPolicyUpdateInfo()
        {
            // Every field is DateTimeOffset.MinValue. This is the value the service also uses for
            // the last-shown time when none has been stored.
            Default = new(DateTimeOffset.MinValue, DateTimeOffset.MinValue, DateTimeOffset.MinValue);
        }
    }
}
