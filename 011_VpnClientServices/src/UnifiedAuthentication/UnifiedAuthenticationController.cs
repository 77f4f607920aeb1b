/*
 * Keeps a unified-authentication access token in step with the subscription state, and sends that
 * token to a partner status service. On initialization it gets a token if unified authentication
 * is enabled and none is stored. It then reports the token, and only after that does it subscribe
 * to subscription events. A subscription change clears the token and authenticates again, with a
 * reason taken from the old and new subscription data. An update request sends the current token
 * again. Each of these paths runs under one async lock, and when the settings disable unified
 * authentication, the token is cleared instead of fetched.
 */
using Foundation.Annotations;
using Foundation.Common;
using Foundation.Common.Data;
using Foundation.Common.Threading;
using Foundation.UnifiedAuthentication;
using Foundation.UnifiedAuthentication.PartnerStatusUpdate;
using Foundation.UnifiedAuthentication.Settings;
using System;
using System.Threading.Tasks;
using Vpn.Client.Infrastructure.Initialization;
using Vpn.Client.Services.Subscription;
using static Foundation.Common.Reason;

namespace Vpn.Client.Services.UnifiedAuthentication
{
    internal sealed class UnifiedAuthenticationController : IInitializable, IDisposable
    {
        private static readonly NLog.ILogger Logger = NLog.LogManager.GetCurrentClassLogger();

        private readonly IUnifiedAuthenticationService _unifiedAuthenticationService;

        private readonly ISubscriptionService _subscriptionService;
        private readonly IUnifiedAuthenticationSettingsProvider _unifiedAuthenticationSettingsProvider;
        private readonly IPartnerStatusUpdateService _partnerStatusUpdateService;

        private readonly AsyncLock _lock = new AsyncLock();

        /// <summary>
        /// Holds the access token, where null means no token. The value comes from the value
        /// provider catalog under a fixed key.
        /// </summary>
        private readonly IValuable<string?> _unifiedAuthenticationToken;

        public UnifiedAuthenticationController(IUnifiedAuthenticationService unifiedAuthenticationService,
            IValueProviderCatalog valueProviderCatalog,
            ISubscriptionService subscriptionService,
            IUnifiedAuthenticationSettingsProvider unifiedAuthenticationSettingsProvider,
            IPartnerStatusUpdateService partnerStatusUpdateService)
        {
            _unifiedAuthenticationService = Check.NotNull(unifiedAuthenticationService);
            _subscriptionService = Check.NotNull(subscriptionService);
            _unifiedAuthenticationSettingsProvider = Check.NotNull(unifiedAuthenticationSettingsProvider);
            _partnerStatusUpdateService = Check.NotNull(partnerStatusUpdateService);

            Check.NotNull(valueProviderCatalog);
            valueProviderCatalog
                .Get<string?>("UnifiedAuthenticationToken")
                .TryGetValuable(out var valuable);

            // If the catalog holds no valuable for that key, construction fails with
            // InvalidOperationException.
            _unifiedAuthenticationToken = valuable ?? throw new InvalidOperationException();
        }

        public async void Initialize()
        {
            using (_lock.Lock())
            {
                // Authentication runs before the status push, so SetRefreshToken sends a token
                // obtained at startup rather than an empty value.
                await UpdateStatus(Reasons.ApplicationStarting);

                await SetRefreshToken();
            }

            // The handlers are attached only after the startup work, so subscription events raised
            // before this point are not handled here.
            _subscriptionService.SubscriptionInfoChanged += OnSubscriptionInfoChanged;
            _subscriptionService.SubscriptionInfoUpdateRequested += OnSubscriptionInfoUpdateRequested;
        }

        /// <summary>
        /// The settings are fetched again on each call, so a change in the settings takes effect on
        /// the next event.
        /// </summary>
        private async Task<bool> IsUnifiedAuthenticationEnabled()
        {
            var settings = await _unifiedAuthenticationSettingsProvider.GetSettings();
            return settings.UnifiedAuthEnabled;
        }

        private async void OnSubscriptionInfoUpdateRequested(object? o, EventArgs eventArgs)
        {
            using (_lock.Lock())
            {
                await SetRefreshToken();
            }
        }

        private async Task SetRefreshToken()
        {
            if (!await IsUnifiedAuthenticationEnabled())
            {
                return;
            }

            try
            {
                // Sends the token as it currently stands, which can be null if authentication
                // failed. Errors are logged and not rethrown, so the caller goes on.
                await _partnerStatusUpdateService.UpdateStatus(_unifiedAuthenticationToken.Value).ConfigureAwait(false);
            }
            catch (Exception exception)
            {
                Logger.Error(exception, "Could not update status.");
            }
        }

        private async void OnSubscriptionInfoChanged(object? _, SubscriptionChangedEventArgs args)
        {
            using (_lock.Lock())
            {
                // Clearing the token first makes UpdateStatus request a new one whenever unified
                // authentication is enabled, because it only authenticates when the token is null.
                ClearAccessToken();
                var statusUpdate = CreateUnifiedAuthStatusUpdateReason(args);
                await UpdateStatus(statusUpdate);
            }
        }

        private void ClearAccessToken()
        {
            _unifiedAuthenticationToken.Value = null;
        }

        private static class Reasons
        {
            public static readonly Reason ApplicationStarting = new Reason("Application is starting");
            public static readonly Reason UserLoggedIn = new Reason("User had logged in");
            public static readonly Reason SubscriptionUpdated = new Reason("Subscription information has changed");
        }

        private async Task UpdateStatus(Reason reason)
        {
            var settings = await _unifiedAuthenticationSettingsProvider.GetSettings();
            // When the settings disable unified authentication, any stored token is removed. No
            // request is made.
            if (!settings.UnifiedAuthEnabled)
            {
                if (_unifiedAuthenticationToken.Value is not null)
                {
                    _unifiedAuthenticationToken.Value = null; // signing out
                }

                return;
            }

            // A token that is already stored is kept, and only a missing token leads to a call to
            // Authenticate.
            if (_unifiedAuthenticationToken.Value is null)
            {
                await NewAuthenticationResult(reason, settings).ConfigureAwait(false);
            }
        }

        private async Task NewAuthenticationResult(Reason reason, IUnifiedAuthenticationSettings settings)
        {
            try
            {
                var result = await _unifiedAuthenticationService.Authenticate(reason).ConfigureAwait(false);

                _unifiedAuthenticationToken.Value = result.AccessToken;
            }
            catch (Exception exception)
            {
                // After a failure the token stays null, so the next UpdateStatus call tries again.
                _unifiedAuthenticationToken.Value = null;
                Logger.Error(exception, "Could not update access Token");
            }
        }

        private static Reason CreateUnifiedAuthStatusUpdateReason(SubscriptionChangedEventArgs args)
        {
            // The checks run in order, for example: the old value has 0 linked devices gives
            // ApplicationStarting, whatever the sign-in state; the old value has 2 and the new
            // value is signed out gives SubscriptionUpdated; the old value has 2 and the new value
            // is signed in gives UserLoggedIn.
            if (args.OldValue.LinkedDevices == 0)
            {
                return Reasons.ApplicationStarting;
            }
            else if (!args.Value.IsSignedIn)
            {
                return Reasons.SubscriptionUpdated;
            }
            else
            {
                return Reasons.UserLoggedIn;
            }
        }

        public void Dispose()
        {
            // The handlers are detached before the lock is disposed, so no new event reaches a
            // handler after the lock is gone.
            _subscriptionService.SubscriptionInfoUpdateRequested -= OnSubscriptionInfoUpdateRequested;
            _subscriptionService.SubscriptionInfoChanged -= OnSubscriptionInfoChanged;
            _lock.Dispose();
        }
    }
}
