/*
 * Reduces an RPC SubscriptionStatus to the account facts the client uses: user type, expiration
 * date, device counts, email, flags and trial period. Premium status and expiry come from the
 * unexpired package that ends soonest. Trial expiry is judged from a flag or from the current UTC
 * time against the trial period. Equality compares every stored value, with email ignoring case.
 */
using System;
using System.Linq;
using Foundation.Annotations;
using Foundation.Common.Rpc.Subscription;

namespace Vpn.Client.Services.Subscription
{
    public sealed class SubscriptionInfo : IEquatable<SubscriptionInfo>
    {
        private readonly SubscriptionFlags Flags;
        private readonly SubscriptionPeriod TrialPeriod;

        /// <summary>
        /// Defaults describe a signed-out free user allowed one device, with no flags and an
        /// unspecified trial that never counts as expired by date.
        /// </summary>
        public SubscriptionInfo()
        {
            UserType = UserType.Free;
            ExpirationDate = default;
            LinkedDevices = 0;
            MaxDevices = 1;
            Email = string.Empty;
            Flags = default;
            TrialPeriod = SubscriptionPeriod.Unspecified;
        }

        public SubscriptionInfo([NotNull] SubscriptionStatus subscription)
        {
            Check.NotNull(subscription);

            // Of the packages that have not expired, the one ending soonest is kept; for example,
            // packages ending in 10 and 40 days yield the 10-day date.
            var purchased = subscription.Packages
                .Where(x => x.HasExpired == false)
                .OrderBy(x => x.ExpirationDate).FirstOrDefault();

            // Anonymous accounts stay Free even with a live package, and their email is blanked,
            // so IsSignedIn is false for them.
            UserType = subscription.IsAnonymous || purchased == default ? UserType.Free : UserType.Premium;
            ExpirationDate = purchased?.ExpirationDate ?? default;
            LinkedDevices = subscription.DevicesUsed;
            MaxDevices = subscription.DevicesMax;
            Email = subscription.IsAnonymous ? string.Empty : subscription.Login;
            Flags = subscription.Flags;
            TrialPeriod = subscription.TrialPeriod ?? SubscriptionPeriod.Unspecified;
        }

        public UserType UserType { get; }

        public DateTime ExpirationDate { get; }

        public int LinkedDevices { get; }

        public int MaxDevices { get; }

        public bool IsSignedIn => !string.IsNullOrWhiteSpace(Email);

        public bool IsPremium => UserType == UserType.Premium;

        public string Email { get; }

        public static bool operator ==(SubscriptionInfo left, SubscriptionInfo right)
        {
            return Equals(left, right);
        }
        public static bool operator !=(SubscriptionInfo left, SubscriptionInfo right)
        {
            return !Equals(left, right);
        }

        private bool IsSet(SubscriptionFlags flag)
        {
            // True only when every bit of flag is set in Flags.
            return (Flags & flag) == flag;
        }

        private bool IsTrialExpiredByDate()
        {
            return
                TrialPeriod != SubscriptionPeriod.Unspecified &&
                !TrialPeriod.Contains(DateTime.UtcNow);
        }

        public bool IsTrialExpired()
        {
            // Premium users are never reported as trial-expired, whatever the flag or dates say.
            return !IsPremium && (IsSet(SubscriptionFlags.TrialExpired) || IsTrialExpiredByDate());
        }

        public bool Equals(SubscriptionInfo? other)
        {
            if (other is null) {return false;}
            if (ReferenceEquals(this, other)) {return true;}

            return UserType == other.UserType &&
                ExpirationDate.Equals(other.ExpirationDate) &&
                LinkedDevices == other.LinkedDevices &&
                MaxDevices == other.MaxDevices &&
                string.Equals(Email, other.Email, StringComparison.OrdinalIgnoreCase) &&
                Flags == other.Flags && SubscriptionPeriod.DefaultComparer.Equals(TrialPeriod, other.TrialPeriod);
        }
        public override bool Equals(object? obj)
        {
            if (obj is null) {return false;}
            if (ReferenceEquals(this, obj)) {return true;}

            return obj is SubscriptionInfo info && Equals(info);
        }
    }
}
