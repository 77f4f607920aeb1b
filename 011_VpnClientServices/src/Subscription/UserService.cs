/*
 * Mirrors the subscription service's user type and sign-in flag as its own properties. They are
 * seeded from the current subscription info in the constructor and kept current by a handler that
 * stays attached until Dispose. Each setter raises its change event only when the value actually
 * differs, so repeated identical subscription updates produce no notifications.
 */
using System;
using Foundation.Annotations;
using Foundation.Common;

namespace Vpn.Client.Services.Subscription
{
    /// <summary>
    ///     Provides basic data about the signed-in user's personal information.
    /// </summary>
    /// <remarks>
    ///     This type is thread-safe.
    /// </remarks>
    internal sealed class UserService:
        IUserService, IDisposable
    {
        readonly ISubscriptionService m_subscriptionService;
        UserType m_userType;
        bool m_isSignedIn;

        // All members are threadsafe.
        public UserService(ISubscriptionService subscriptionService)
        {
            m_subscriptionService = Check.NotNull(subscriptionService, "subscriptionService");

            m_userType = m_subscriptionService.SubscriptionInfo.UserType;
            m_isSignedIn = m_subscriptionService.SubscriptionInfo.IsSignedIn;

            // Subscribing in the constructor means the instance reacts to updates as soon as it is
            // built and must be disposed to detach.
            m_subscriptionService.SubscriptionInfoChanged += OnSubscriptionInfoUpdated;
        }

        public event ValueEventHandler<bool> SignedInChanged;

        public event ValueEventHandler<UserType> UserTypeChanged;

        public bool SignedIn
        {
            get { return m_isSignedIn; }
            private set
            {
                if (m_isSignedIn == value)
                    return;

                m_isSignedIn = value;
                SignedInChanged.SafeEmit(this, value);
            }
        }

        public UserType UserType
        {
            get { return m_userType; }
            private set
            {
                if (m_userType == value)
                    return;

                m_userType = value;
                UserTypeChanged.SafeEmit(this, value);
            }
        }

        public void Dispose()
        {
            m_subscriptionService.SubscriptionInfoChanged -= OnSubscriptionInfoUpdated;
        }

        void OnSubscriptionInfoUpdated(object sender, ValueEventArgs<SubscriptionInfo> e)
        {
            var value = e.Value;

            // User type is assigned before sign-in state, so when both change in one update,
            // UserTypeChanged fires before SignedInChanged.
            UserType = value.UserType;
            SignedIn = value.IsSignedIn;
        }
    }
}
