/*
 * Sends one tracking event whenever a subscription change alters the user's sign-in state or
 * premium status. Initialize subscribes to the subscription service's change event and Dispose
 * unsubscribes. In between, each change is filtered and, if relevant, becomes one event carrying
 * both the new and the previous login type and user type as string properties. Changes to other
 * subscription details produce no event.
 */
using System;
using System.Collections.Generic;
using Foundation.Annotations;
using Foundation.Common;
using Foundation.Tracking;
using Vpn.Client.Infrastructure.Initialization;

namespace Vpn.Client.Services.Subscription.Reporting
{
    internal sealed class SubscriptionChangeReportingController:
        IInitializable, IDisposable
    {
        readonly ISubscriptionService m_subscriptionService;
        readonly IEventTracker m_eventTracker;

        public SubscriptionChangeReportingController(ISubscriptionService subscriptionService, IEventTracker eventTracker)
        {
            m_subscriptionService = Check.NotNull(subscriptionService, "subscriptionService");
            m_eventTracker = Check.NotNull(eventTracker, "eventTracker");
        }

        /// <summary>
        /// Maps the signed-in flag to a label: true gives logged_in, false gives anonymous.
        /// </summary>
        static string GetLogInfoLoginType(SubscriptionInfo e)
        {
            return e.IsSignedIn ? Parameters.UserLoginTypes.LoggedIn : Parameters.UserLoginTypes.Anonymous;
        }

        static string GetLogInfoUserType(SubscriptionInfo e)
        {
            return e.IsPremium ? Parameters.UserTypes.Premium : Parameters.UserTypes.Free;
        }

        /// <summary>
        /// Only these two flags decide; going from signed-in free to signed-in premium counts as
        /// modified, while a change with both flags equal does not.
        /// </summary>
        static bool IsUserInfoModified(SubscriptionChangedEventArgs e)
        {
            var oldValue = e.OldValue;
            var newValue = e.Value;

            return oldValue.IsSignedIn != newValue.IsSignedIn
                   || (oldValue.IsPremium != newValue.IsPremium);
        }

        void OnSubscriptionInfoModified(object _, SubscriptionChangedEventArgs e)
        {
            if (!IsUserInfoModified(e))
                return;

            TrackUserInfo(e);
        }

        void TrackUserInfo(SubscriptionChangedEventArgs e)
        {
            // With the ordinal comparer, property keys match exactly and case-sensitively.
            var properties = new Dictionary<string, object>(StringComparer.Ordinal);

            // For a sign-in that moves from anonymous free to logged-in free, this records
            // user_login_type logged_in and user_login_type_old anonymous, and both user types are
            // free.
            properties[Parameters.PropertyKeys.UserLoginType] = GetLogInfoLoginType(e.Value);
            properties[Parameters.PropertyKeys.UserLoginTypeOld] = GetLogInfoLoginType(e.OldValue);

            properties[Parameters.PropertyKeys.UserType] = GetLogInfoUserType(e.Value);
            properties[Parameters.PropertyKeys.UserTypeOld] = GetLogInfoUserType(e.OldValue);

            m_eventTracker.Track(Parameters.EventNames.UserInfo, properties);
        }

        public void Initialize()
        {
            // Until this runs, no subscription changes are reported.
            m_subscriptionService.SubscriptionInfoChanged += OnSubscriptionInfoModified;
        }

        public void Dispose()
        {
            m_subscriptionService.SubscriptionInfoChanged -= OnSubscriptionInfoModified;
        }

        static partial class Parameters
        {
            /// <summary>
            /// These strings are exactly what the tracker receives, so changing them changes the
            /// event and property names that get recorded.
            /// </summary>
            public static class EventNames
            {
                public const string UserInfo = "user_info";
            }

            public static class PropertyKeys
            {
                public const string UserLoginType = "user_login_type";
                public const string UserLoginTypeOld = "user_login_type_old";
                public const string UserType = "user_type";
                public const string UserTypeOld = "user_type_old";
            }

            public static class UserLoginTypes
            {
                public const string LoggedIn = "logged_in";
                public const string Anonymous = "anonymous";
            }

            public static class UserTypes
            {
                public const string Free = "free";
                public const string Premium = "premium";
            }
        }
    }
}
