/*
 * Exercises sign-in from an SSO link and sign-out through DeeplinkHandlerService. The constructor
 * builds ClientServices with a counting subscription service, a proxy launch strategy and an
 * AnsweringConfirmationDialogService in place of the registered ones. Each test gets its own Aura
 * server holding one account, started as a field and disposed with the test class. The link
 * argument is sso/, a device hash, then a token taken from an Aura session.
 */
using System;
using System.Threading.Tasks;
using Foundation.Auth;
using Vpn.Client.Services.ApplicationSettings;
using Vpn.Client.Services.Dialogs;
using Vpn.Client.Services.Linking;
using Vpn.Client.Services.Subscription;
using Xunit;
using ZenneBex.Executable.Launcher.Strategies;
using ZenneBex.Executable.Services;

namespace ZenneBex.Executable.Tests
{
    /// <summary>
    /// The SSO sign-in link and sign-out against the backend stand-in; the link's token is a session
    /// of the Aura auth stand-in.
    /// </summary>
    [Collection(TestSupport.AuraCollection)]
    public sealed class DeepLinkTests : IDisposable
    {
        /// <summary>
        /// The collection attribute runs these tests one after another with the others in that
        /// collection, so their Aura servers are not up at the same time.
        /// </summary>
        private readonly AuraAuthServer.AuraAuthServer _aura = TestSupport.StartAura("user@example.com", "secret");
        private readonly SettableSubscriptionService _subscription = new SettableSubscriptionService();
        private readonly ClientServices _services;
        private readonly IApplicationSettingsService _settings;
        private readonly DeeplinkHandlerService _handler;

        public DeepLinkTests()
        {
            _services = new ClientServices().Use<ISubscriptionService>(_subscription)
                .Use(new CountingProxy<IAppLaunchStrategy>().Instance)
                .Use<IConfirmationDialogService>(new AnsweringConfirmationDialogService());
            _settings = _services.ApplicationSettings;
            _handler = _services.Resolve<DeeplinkHandlerService>();
        }

        public void Dispose() => _aura.Dispose();

        [Fact]
        public async Task SignsInWithTheLinksDeviceHashAndTokenAndSignsOut()
        {
            var session = await _services.Resolve<IAuthApi>().SignInAsync("user@example.com", "secret");

            // What HandleDeepLinkUI hands on after "symeto://account/sso/login/".
            var info = await _handler.SignIn("sso/device-hash/" + session.RefreshToken);

            Assert.True(info.IsSignedIn);
            Assert.Equal("user@example.com", info.Email);
            Assert.Equal(DeviceLinkingStatus.Confirmed, _settings.LinkingStatus.Value);
            // A JWT has three dot-separated parts, so this checks that a whole token was stored,
            // not an arbitrary string.
            Assert.Equal(3, _settings.JwtToken.Value.Split('.').Length);
            Assert.False(string.IsNullOrEmpty(_settings.JwtRefreshToken.Value));
            Assert.Equal(1, _subscription.Updates);

            // The email is set by hand first, so the assert after sign-out shows that sign-out
            // cleared it.
            _settings.UserEmailAddress.Value = info.Email;
            await _handler.SignOut();

            Assert.Equal(string.Empty, _settings.UserEmailAddress.Value);
            Assert.Equal(DeviceLinkingStatus.NotLinked, _settings.LinkingStatus.Value);
            // Sign-in and sign-out each refresh the subscription once, giving two updates in all.
            Assert.Equal(2, _subscription.Updates);
        }

        [Fact]
        public async Task RejectsALinkWithoutDeviceHashOrToken()
        {
            // With only two segments the handler throws IndexOutOfRangeException; an empty device
            // hash may fail with any exception. Neither attempt may confirm linking or update the
            // subscription.
            await Assert.ThrowsAsync<IndexOutOfRangeException>(() => _handler.SignIn("sso/device-hash"));
            await Assert.ThrowsAnyAsync<Exception>(() => _handler.SignIn("sso//one-time-token"));

            Assert.NotEqual(DeviceLinkingStatus.Confirmed, _settings.LinkingStatus.Value);
            Assert.Equal(0, _subscription.Updates);
        }
    }
}
