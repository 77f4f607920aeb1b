/*
 * Turns an SSO login deep link into a signed-in session, and also offers sign-out.
 * HandleDeepLinkUI checks and logs the link, strips the login prefix and, when no user is signed
 * in, passes the rest to SignIn and then runs the launch strategy; otherwise it only brings the
 * main window forward. SignIn and SignOut both call the API first and then update the shared
 * settings, the stored JWT session and the subscription state.
 */
using Foundation.Backend;
using Foundation.Common.Rpc.Subscription;
using NLog;
using System;
using System.Threading.Tasks;
using System.Windows;
using ZenneBex.Executable.Launcher.Strategies;
using Vpn.Client.Services.Api;
using Vpn.Client.Services.ApplicationSettings;
using Vpn.Client.Services.Dialogs;
using Vpn.Client.Services.Linking;
using Vpn.Client.Services.Subscription;

namespace ZenneBex.Executable.Services
{
    internal sealed class DeeplinkHandlerService
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        private readonly IApiClient apiClient;
        private readonly IJWTAuthService jwtAuthService;
        private readonly ISubscriptionService subscriptionService;
        private readonly IApplicationSettingsService settingsService;
        private readonly IUserService userService;
        private readonly IAppLaunchStrategy launchStrategy;
        private readonly IConfirmationDialogService confirmationDialogService;

        /// <summary>
        /// Stores the injected services as given; no null checks are made here, so a missing
        /// dependency shows up only when a method first uses it.
        /// </summary>
        public DeeplinkHandlerService(IApiClient apiClient,
                                                     IJWTAuthService jwtAuthService,
                                                     ISubscriptionService subscriptionService,
                                                     IApplicationSettingsService settingsService,
                                                     IUserService userService,
                                                     IAppLaunchStrategy launchStrategy,
                                                     IConfirmationDialogService confirmationDialogService)
        {
            this.apiClient = apiClient;
            this.jwtAuthService = jwtAuthService;
            this.subscriptionService = subscriptionService;
            this.settingsService = settingsService;
            this.userService = userService;
            this.launchStrategy = launchStrategy;
            this.confirmationDialogService = confirmationDialogService;
        }

        public IApiClient ApiClient => apiClient;
        public IJWTAuthService JwtAuthService => jwtAuthService;
        public ISubscriptionService SubscriptionService => subscriptionService;
        public IApplicationSettingsService SettingsService => settingsService;
        public IUserService UserService => userService;
        public IAppLaunchStrategy LaunchStrategy => launchStrategy;
        public IConfirmationDialogService ConfirmationDialogService => confirmationDialogService;

        /// <summary>
        /// Async void, so callers cannot await it or observe failures; every exception inside the
        /// try, including those from SignIn and LaunchStrategy, is caught and logged instead. Null
        /// or empty links are rejected up front.
        /// </summary>
        internal async void HandleDeepLinkUI(string link)
        {
            try
            {
                if (string.IsNullOrEmpty(link))
                {
                    Logger.Error("Deeplink should not be empty.");
                    return;
                }

                // SSO links are logged as the bare prefix plus an ellipsis, which keeps the device
                // hash and token out of the log; any other link is logged in full and then
                // ignored.
                Logger.Info($"Opened from deeplink. Link = {(link.StartsWith("symeto://account/sso/login/") ? "symeto://account/sso/login/..." : link)}");
                if (!link.StartsWith("symeto://account/sso/login/"))
                    return;

                var parameters = link.Replace("symeto://account/sso/login/", string.Empty);

                // When a user is already signed in, the link's credentials are not used and the
                // main window is only activated.
                if (!UserService.SignedIn)
                {
                    await SignIn(parameters);
                    LaunchStrategy.Execute();
                }
                else
                    Application.Current.MainWindow.Activate();
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "HandleDeepLinkUI");
            }
        }
        public async Task<SubscriptionInfo> SignIn(string parameters)
        {
            // The prefix-stripped text is split on '/', segment 0 is skipped, and segments 1 and 2
            // are taken. At least three segments are therefore required, or indexing throws
            // IndexOutOfRangeException. For example, "a/h1/t1" gives device hash "h1" and token
            // "t1".
            var pieces = parameters.Split('/');
            var deviceHash = pieces[1];
            var token = pieces[2];

            var subscriptionStatus = await ApiClient.SubmitAVUserSignInRequest(new AVUserSignInInfo
            {
                DeviceHash = deviceHash,
                Token = token
            });

            var proBundle = subscriptionStatus;
            // Only a non-anonymous account marks the device link as confirmed; an anonymous result
            // leaves the linking status unchanged but still has its tokens stored.
            if (!proBundle.IsAnonymous)
                SettingsService.LinkingStatus.Value = DeviceLinkingStatus.Confirmed;

            JwtAuthService.StoreExternalSession(proBundle.JWTToken, proBundle.JWTRefreshToken);
            await SubscriptionService.UpdateSubscriptionInfo();
            return new SubscriptionInfo(proBundle);
        }
        public async Task SignOut()
        {
            // Local account data is cleared only when the API reports the resulting account as
            // anonymous; otherwise sign-out changes no settings here.
            var account = await ApiClient.SignOut();
            if (account.IsAnonymous)
            {
                SettingsService.UserEmailAddress.Value = string.Empty;
                SettingsService.LinkingStatus.Value = DeviceLinkingStatus.NotLinked;
                await SubscriptionService.UpdateSubscriptionInfo();
            }
        }
    }
}
