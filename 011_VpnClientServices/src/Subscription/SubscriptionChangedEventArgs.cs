/*
 * Describes a subscription update as an old and a new SubscriptionInfo and reports which aspects
 * changed. Users are compared by email ignoring case, so signing out sets both the user and
 * signed-in flags.
 */
using System;
using Foundation.Common;

namespace Vpn.Client.Services.Subscription
{
    public class SubscriptionChangedEventArgs : ValueChangedEventArgs<SubscriptionInfo>
    {
        public SubscriptionChangedEventArgs(SubscriptionInfo oldValue, SubscriptionInfo value) : base(oldValue, value)
        {
        }

        public bool IsUserChanged => !string.Equals(Value.Email, OldValue.Email, StringComparison.OrdinalIgnoreCase);

        public bool IsUserTypeChanged => Value.UserType != OldValue.UserType;

        public bool IsSignedInChanged => Value.IsSignedIn != OldValue.IsSignedIn;
    }
}
