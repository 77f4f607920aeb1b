/*
 * Runs SignInPasswordViewModel's sign-in command through the linking service that ClientServices
 * registers. The subscription and alert services are swapped for recording ones, and for each test
 * an Aura auth server is started on the port taken from ServiceDiscovery.json. Open stores the
 * e-mail and navigates with a success callback; SignIn sets the password, executes the command and
 * waits until the view model is idle and either the callback ran or an error alert arrived. The
 * outcome is read from the callback counter, the alert list, the stored linking status and the
 * subscription refresh count.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Prism.Regions;
using Vpn.Client.Interface.Tracking;
using Vpn.Client.Services.Api;
using Vpn.Client.Services.ApplicationSettings;
using Vpn.Client.Services.Dialogs;
using Vpn.Client.Services.Linking;
using Vpn.Client.Services.NetworkAvailability;
using Xunit;
using ZenneBex.Executable.Properties;
using ZenneBex.Executable.Services;
using ZenneBex.Executable.ViewModels.Auth;

namespace ZenneBex.Executable.Tests
{
    /// <summary>
    /// The password step of the e-mail sign-in, through the product's linking service to the backend
    /// stand-in, which signs the account in at the Aura auth stand-in; the product's token service
    /// then refreshes that session.
    /// </summary>
    [Collection(TestSupport.AuraCollection)]
    public sealed class SignInTests : IDisposable
    {
        /// <summary>
        /// Started for each test instance and stopped in Dispose, with the one account the tests
        /// sign in with.
        /// </summary>
        private readonly AuraAuthServer.AuraAuthServer _aura = TestSupport.StartAura("user@example.com", "secret");
        private readonly SettableSubscriptionService _subscription = new SettableSubscriptionService();
        private readonly RecordingAlertService _alerts = new RecordingAlertService();
        private readonly IApplicationSettingsService _settings;
        private readonly IJWTAuthService _jwt;
        private readonly SignInPasswordViewModel _signIn;
        /// <summary>
        /// Incremented by the success callback through Interlocked, because the callback may run on
        /// another thread.
        /// </summary>
        private int _successes;

        public SignInTests()
        {
            // Use registers these instances after the modules did, so the linking service resolved
            // below gets the recording subscription and alert services.
            var services = new ClientServices().Use<Vpn.Client.Services.Subscription.ISubscriptionService>(_subscription).Use<IAlertService>(_alerts);
            _settings = services.ApplicationSettings;
            _jwt = services.Resolve<IJWTAuthService>();
            // The external-link catalog is a counting proxy that answers defaults, and Online
            // reports the network as available at once.
            _signIn = new SignInPasswordViewModel(new CountingProxy<IExternalLinkCatalog>().Instance, new Online())
            {
                LinkingService = services.Resolve<ILinkingService>(),
                SettingsService = _settings,
                AlertService = _alerts,
                EventTracker = new RecordingMetaEventTracker()
            };
        }

        public void Dispose() => _aura.Dispose();

        private void Open(string email)
        {
            // The view model takes the e-mail from the application settings rather than from a
            // navigation parameter, so it is stored before navigating.
            _settings.UserEmailAddress.Value = email;
            _signIn.OnNavigatedTo(new NavigationContext(null, new Uri("SignInPasswordView", UriKind.Relative), new NavigationParameters
            {
                { SignInPasswordViewModel.SuccessActionKey, new Action(() => Interlocked.Increment(ref _successes)) }
            }));
        }

        private void SignIn(string password)
        {
            _signIn.Password = password;
            _signIn.SignInCommand.Execute(new UIEventDescription { Action = "sign_in" });
            // Gives up after five seconds even if neither outcome happened; the caller's asserts
            // then report what is missing.
            SpinWait.SpinUntil(() => !_signIn.IsBusy && (_successes > 0 || _alerts.Errors.Count > 0), TimeSpan.FromSeconds(5));
        }

        [Fact]
        public async Task SignsInWithTheStoredEmailStoresTheSessionGoesOnAndRefreshesIt()
        {
            Open("user@example.com");
            SignIn("secret");

            Assert.Equal(1, _successes);
            Assert.Empty(_alerts.Errors);
            Assert.Equal(DeviceLinkingStatus.Confirmed, _settings.LinkingStatus.Value);
            // A successful sign-in refreshes the subscription info exactly once.
            Assert.Equal(1, _subscription.Updates);

            // The stored session is one the auth service refreshes; a later call goes with the new
            // refresh token (the auth service takes each one once).
            var signedIn = _settings.JwtRefreshToken.Value;
            // The refresh stores the new token, whose text must equal the JwtToken setting, and
            // replaces the stored refresh token.
            var refreshed = await _jwt.ForceRefreshJWTToken();
            Assert.Equal(refreshed.ToString(), _settings.JwtToken.Value);
            Assert.NotEqual(signedIn, _settings.JwtRefreshToken.Value);
            // A second refresh succeeds and gives a different token, which holds only if the
            // stored refresh token is the one the first refresh handed back.
            Assert.NotEqual(refreshed.ToString(), (await _jwt.ForceRefreshJWTToken()).ToString());
        }

        [Fact]
        public void AnEmptyPasswordOrARefusedSignInDoesNotGoOn()
        {
            Open("user@example.com");
            // Checked before anything is sent, at once.
            _signIn.Password = " ";
            _signIn.SignInCommand.Execute(new UIEventDescription { Action = "sign_in" });
            // The indexer returns the view model's validation error for a property; a password of
            // only white space counts as empty.
            Assert.Equal(Resources.Login_PasswordEmpty, _signIn[nameof(_signIn.Password)]);

            // The backend refuses a sign-in without an e-mail.
            Open(string.Empty);
            SignIn("secret");
            // Exactly one error alert is raised and the callback never runs; the wait in SignIn
            // ends as soon as the alert is recorded.
            Assert.Single(_alerts.Errors);

            Assert.Equal(0, _successes);
            Assert.Equal(0, _subscription.Updates);
            Assert.NotEqual(DeviceLinkingStatus.Confirmed, _settings.LinkingStatus.Value);
        }

        /// <summary>
        /// WaitForInternetConnection returns true at once, whatever the timeout and the token.
        /// </summary>
        private sealed class Online : INetworkAvailabilityChecker
        {
            public bool IsNetworkAvailable => true;

            public Task<bool> WaitForInternetConnection(TimeSpan timeout, CancellationToken cancellationToken = default) =>
                Task.FromResult(true);
        }
    }
}
