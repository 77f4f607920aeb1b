using System;
using System.Threading.Tasks;
using Foundation.AuraPlatform.Auth;
using Foundation.Auth;
using Foundation.Backend;
using Foundation.Common.Data.Persistence;
using Vpn.Client.Services.Api;
using Vpn.Client.Services.ApplicationSettings;
using Vpn.Client.Services.Linking;
using Vpn.Client.Services.Subscription;
using Xunit;
using ZenneBex.Executable.Launcher.Strategies;
using ZenneBex.Executable.Services;

namespace ZenneBex.Executable.Tests
{
    /// <summary>The SSO sign-in link and sign-out against the backend stand-in.</summary>
    public sealed class DeepLinkTests
    {
        private readonly LocalApiClient _backend = new LocalApiClient();
        private readonly SettableSubscriptionService _subscription = new SettableSubscriptionService();
        private readonly IApplicationSettingsService _settings;
        private readonly DeeplinkHandlerService _handler;

        public DeepLinkTests()
        {
            var services = new ClientServices().Use<ISubscriptionService>(_subscription);
            _settings = services.ApplicationSettings;
            var jwt = new JWTAuthService(new CountingProxy<IAuthApi>().Instance, new CountingProxy<IAuthTokenDetailsProvider>().Instance, _settings);
            _handler = new DeeplinkHandlerService(_backend, jwt, _subscription, _settings, services.Resolve<IUserService>(),
                new CountingProxy<IAppLaunchStrategy>().Instance, new AnsweringConfirmationDialogService());
        }

        [Fact]
        public async Task SignsInWithTheLinksDeviceHashAndTokenAndSignsOut()
        {
            // What HandleDeepLinkUI hands on after "symeto://account/sso/login/".
            var info = await _handler.SignIn("sso/device-hash/one-time-token");

            Assert.True(info.IsSignedIn);
            Assert.EndsWith("@localhost", info.Email);
            Assert.Equal(DeviceLinkingStatus.Confirmed, _settings.LinkingStatus.Value);
            Assert.Equal(3, _settings.JwtToken.Value.Split('.').Length);
            Assert.False(string.IsNullOrEmpty(_settings.JwtRefreshToken.Value));
            Assert.Equal(1, _subscription.Updates);

            _settings.UserEmailAddress.Value = info.Email;
            await _handler.SignOut();

            Assert.Equal(string.Empty, _settings.UserEmailAddress.Value);
            Assert.Equal(DeviceLinkingStatus.NotLinked, _settings.LinkingStatus.Value);
            Assert.Equal(2, _subscription.Updates);
        }

        [Fact]
        public async Task RejectsALinkWithoutDeviceHashOrToken()
        {
            await Assert.ThrowsAsync<IndexOutOfRangeException>(() => _handler.SignIn("sso/device-hash"));
            await Assert.ThrowsAnyAsync<Exception>(() => _handler.SignIn("sso//one-time-token"));

            Assert.NotEqual(DeviceLinkingStatus.Confirmed, _settings.LinkingStatus.Value);
            Assert.Equal(0, _subscription.Updates);
        }
    }
}
