using System;
using System.Threading;
using Foundation.AuraPlatform.Auth;
using Foundation.Auth;
using Foundation.Backend;
using Prism.Regions;
using Vpn.Client.Interface.Tracking;
using Vpn.Client.Services.Api;
using Vpn.Client.Services.ApplicationSettings;
using Vpn.Client.Services.Linking;
using Vpn.Client.Services.NetworkAvailability;
using Xunit;
using ZenneBex.Executable.Properties;
using ZenneBex.Executable.Services;
using ZenneBex.Executable.ViewModels.Auth;

namespace ZenneBex.Executable.Tests
{
    /// <summary>The password step of the e-mail sign-in, through the product's linking service to the backend stand-in.</summary>
    public sealed class SignInTests
    {
        private readonly SettableSubscriptionService _subscription = new SettableSubscriptionService();
        private readonly RecordingAlertService _alerts = new RecordingAlertService();
        private readonly IApplicationSettingsService _settings;
        private readonly SignInPasswordViewModel _signIn;
        private int _successes;

        public SignInTests()
        {
            var services = new ClientServices().Use<Vpn.Client.Services.Subscription.ISubscriptionService>(_subscription);
            _settings = services.ApplicationSettings;
            var jwt = new JWTAuthService(new CountingProxy<IAuthApi>().Instance, new CountingProxy<IAuthTokenDetailsProvider>().Instance, _settings);
            _signIn = new SignInPasswordViewModel(new CountingProxy<IExternalLinkCatalog>().Instance, new Online())
            {
                LinkingService = new LinkingServiceWithJWT(new LocalApiClient(), _alerts, _settings, _subscription, services.Resolve<Vpn.Client.Services.Subscription.IUserService>(), jwt),
                SettingsService = _settings,
                AlertService = _alerts,
                EventTracker = new RecordingMetaEventTracker()
            };
        }

        private void Open(string email)
        {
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
            SpinWait.SpinUntil(() => !_signIn.IsBusy && (_successes > 0 || _alerts.Errors.Count > 0), TimeSpan.FromSeconds(5));
        }

        [Fact]
        public void SignsInWithTheStoredEmailStoresTheSessionAndGoesOn()
        {
            Open("user@example.com");
            SignIn("secret");

            Assert.Equal(1, _successes);
            Assert.Empty(_alerts.Errors);
            Assert.Equal(DeviceLinkingStatus.Confirmed, _settings.LinkingStatus.Value);
            Assert.Equal(3, _settings.JwtToken.Value.Split('.').Length);
            Assert.Equal(1, _subscription.Updates);
        }

        [Fact]
        public void AnEmptyPasswordOrARefusedSignInDoesNotGoOn()
        {
            Open("user@example.com");
            // Checked before anything is sent, at once.
            _signIn.Password = " ";
            _signIn.SignInCommand.Execute(new UIEventDescription { Action = "sign_in" });
            Assert.Equal(Resources.Login_PasswordEmpty, _signIn[nameof(_signIn.Password)]);

            // The backend refuses a sign-in without an e-mail.
            Open(string.Empty);
            SignIn("secret");
            Assert.Single(_alerts.Errors);

            Assert.Equal(0, _successes);
            Assert.Equal(0, _subscription.Updates);
            Assert.NotEqual(DeviceLinkingStatus.Confirmed, _settings.LinkingStatus.Value);
        }

        private sealed class Online : INetworkAvailabilityChecker
        {
            public bool IsNetworkAvailable => true;

            public System.Threading.Tasks.Task<bool> WaitForInternetConnection(TimeSpan timeout, CancellationToken cancellationToken = default) =>
                System.Threading.Tasks.Task.FromResult(true);
        }
    }
}
