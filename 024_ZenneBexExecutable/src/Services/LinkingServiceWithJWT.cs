using System;
using System.Threading.Tasks;
using Foundation.Annotations;
using Vpn.Client.Services;
using Vpn.Client.Services.Api;
using Vpn.Client.Services.Dialogs;
using Vpn.Client.Services.ApplicationSettings;
using Vpn.Client.Services.Linking;
using Vpn.Client.Services.Subscription;
using IApiClient = Foundation.Backend.IApiClient;
using LinkingService = Vpn.Client.Services.Linking.LinkingService;

namespace ZenneBex.Executable.Services
{
    /// <summary>
    /// LinkingServiceWithJWT - inherits from base LinkingService and adds JWT session storage after sign-in
    /// </summary>
    public class LinkingServiceWithJWT : LinkingService
    {
        private readonly IJWTAuthService JWTAuthService;

        /// <summary>
        /// The sign-in override depends on this extra dependency, so the constructor rejects a null
        /// one up front instead of failing later during SignIn.
        /// </summary>
        public LinkingServiceWithJWT(
            IApiClient apiClient,
            IAlertService alertService,
            IApplicationSettingsService settingsService,
            ISubscriptionService subscriptionService,
            IUserService userService,
            IJWTAuthService jwtAuthService
        ) : base(apiClient, alertService, settingsService, subscriptionService, userService)
        {
            this.JWTAuthService = Check.NotNull(jwtAuthService, nameof(jwtAuthService));
        }

        /// <summary>
        /// Override SignIn to store JWT session from backend response
        /// </summary>
        public override async Task<SubscriptionInfo> SignIn(string email, string password)
        {
            // Perform the sign-in against the backend
            var result = await ApiClient.SignIn(new Foundation.Common.Rpc.Subscription.SignInInfo
            {
                Login = email,
                Password = password
            });

            // Anonymous results leave the linking status untouched; only a non-anonymous sign-in
            // sets it to Confirmed.
            if (!result.IsAnonymous)
            {
                SettingsService.LinkingStatus.Value = DeviceLinkingStatus.Confirmed;
            }

            // Store JWT session from sign-in response
            JWTAuthService.StoreExternalSession(result.JWTToken, result.JWTRefreshToken);

            // Runs after the tokens are stored, so the subscription refresh can already use the
            // new session.
            await SubscriptionService.UpdateSubscriptionInfo();
            // The result is wrapped only after the refresh finishes; if the refresh throws, the
            // caller gets the exception even though the tokens were already stored.
            return new SubscriptionInfo(result);
        }
    }
}
