/*
 * Runs the auth API that AuraPlatformComponent wires against a local AuraAuthServer on a free
 * loopback port, with one account holding a "vpn" and a "devices" entitlement. The constructor
 * gives each test its own server and SimpleInjector registry, and Dispose releases the registry
 * before the server. One test walks sign-in, token detail lookups, refresh and sign-out; the other
 * checks which exception type each failure turns into, including a request sent after the server
 * is disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Foundation.Auth;
using Foundation.AuraPlatform;
using Foundation.AuraPlatform.Auth;
using Foundation.Composition;
using Foundation.Composition.SimpleInjector;
using Xunit;

namespace Vpn.Client.Sdk.Tests
{
    public sealed class AuraPlatformTests : IDisposable
    {
        private readonly AuraAuthServer.AuraAuthServer _server;
        private readonly ContainerServiceRegistry _registry;

        public AuraPlatformTests()
        {
            _server = new AuraAuthServer.AuraAuthServer(TestSupport.FreePort());
            // The entitlements have a string and an int value, so the typed GetEntitlementValue
            // calls can be checked for both types.
            _server.AddAccount("user@example.com", "secret", new Dictionary<string, object> { ["vpn"] = "premium", ["devices"] = 5 });
            _server.Start();
            // The registry is built from the server's base address, so every endpoint URL the API
            // asks for points at this server.
            _registry = Compose(_server.BaseAddress);
        }

        public void Dispose()
        {
            _registry.Dispose();
            _server.Dispose();
        }

        /// <summary>
        /// Resolved from the registry on each access rather than kept in a field.
        /// </summary>
        private IAuthApi AuthApi => _registry.GetInstance<IAuthApi>();

        private IAuthTokenDetailsProvider Details => _registry.GetInstance<IAuthTokenDetailsProvider>();

        [Fact]
        public async Task SignsInRefreshesAndSignsOut()
        {
            var tokens = await AuthApi.SignInAsync("user@example.com", "secret");

            Assert.Equal("user@example.com", await Details.GetUserAliasAsync(tokens.AccessToken));
            Assert.False(string.IsNullOrEmpty(await Details.GetUserIdAsync(tokens.AccessToken)));
            // The access token is expected to expire about fifteen minutes after sign-in; the
            // range allows a minute either way.
            Assert.InRange(await Details.GetValidToAsync(tokens.AccessToken), DateTime.UtcNow.AddMinutes(14), DateTime.UtcNow.AddMinutes(16));
            // Keys are sorted before comparing, so the check does not depend on the order the
            // provider returns them in.
            Assert.Equal(new[] { "devices", "vpn" }, (await Details.GetEntitlementsKeysAsync(tokens.AccessToken)).OrderBy(x => x));
            Assert.Equal("premium", await Details.GetEntitlementValue<string>(tokens.AccessToken, "vpn"));
            Assert.Equal(5, await Details.GetEntitlementValue<int>(tokens.AccessToken, "devices"));
            // A key the token does not carry yields null instead of an exception.
            Assert.Null(await Details.GetEntitlementValue<string>(tokens.AccessToken, "missing"));

            var refreshed = await AuthApi.RefreshTokensAsync(tokens.RefreshToken);
            Assert.NotEqual(tokens.AccessToken.ToString(), refreshed.AccessToken.ToString());
            Assert.Equal("user@example.com", await Details.GetUserAliasAsync(refreshed.AccessToken));
            // The refresh token is used up by the refresh.
            await Assert.ThrowsAsync<SessionTokensException>(() => AuthApi.RefreshTokensAsync(tokens.RefreshToken));

            // After sign-out the refresh token can be used neither to refresh nor to sign out
            // again; both raise SessionTokensException.
            await AuthApi.SignOutAsync(refreshed.RefreshToken);
            await Assert.ThrowsAsync<SessionTokensException>(() => AuthApi.RefreshTokensAsync(refreshed.RefreshToken));
            await Assert.ThrowsAsync<SessionTokensException>(() => AuthApi.SignOutAsync(refreshed.RefreshToken));
        }

        [Fact]
        public async Task FailuresBecomeTheirExceptions()
        {
            await Assert.ThrowsAsync<InvalidCredentialsException>(() => AuthApi.SignInAsync("user@example.com", "wrong"));
            // AuthToken.Invalid is rejected with NotSupportedException, unlike a token the server
            // no longer accepts, which gives SessionTokensException.
            await Assert.ThrowsAsync<NotSupportedException>(() => AuthApi.RefreshTokensAsync(AuthToken.Invalid));

            // With the server gone the sign-in fails at the HTTP level, which the API reports as
            // AuthApiRequestException; the class's Dispose later disposes the server a second
            // time.
            _server.Dispose();
            await Assert.ThrowsAsync<AuthApiRequestException>(() => AuthApi.SignInAsync("user@example.com", "secret"));
        }

        private static ContainerServiceRegistry Compose(Uri baseAddress)
        {
            // Joins AuraPlatformComponent with the three things it takes from outside: HTTP
            // handlers, an API key and the endpoint URLs.
            return new SimpleInjectorCompositor()
                .Create("Test")
                .AddComponent(new AuraPlatformComponent())
                .AddComponent(CompositionComponent.Create(x => x
                    .RegisterInstance<IHttpMessageHandlerFactory>(new HandlerFactory())
                    .RegisterInstance<IAuthApiKeyProvider>(new ApiKeyProvider())
                    .RegisterInstance<IAuthApiUrlsSource>(new UrlsSource(baseAddress))))
                .Build();
        }

        private sealed class HandlerFactory : IHttpMessageHandlerFactory
        {
            /// <summary>
            /// A new HttpClientHandler for every request, whatever the owner type.
            /// </summary>
            public HttpMessageHandler Create(Type owner) => new HttpClientHandler();
        }

        private sealed class ApiKeyProvider : IAuthApiKeyProvider
        {
            public Task<string> ApiKey => Task.FromResult("test-key");
        }

        private sealed class UrlsSource : IAuthApiUrlsSource
        {
            private readonly Uri _baseAddress;

            public UrlsSource(Uri baseAddress) => _baseAddress = baseAddress;

            public Task<Uri> GetSignInUrlAsync() => Task.FromResult(new Uri(_baseAddress, "login"));

            public Task<Uri> GetBeginSignInUrlAsync() => Task.FromResult(new Uri(_baseAddress, "login/begin"));

            public Task<Uri> GetContinueSignInUrlAsync() => Task.FromResult(new Uri(_baseAddress, "login/continue"));

            public Task<Uri> GetSignOutUrlAsync() => Task.FromResult(new Uri(_baseAddress, "logout"));

            public Task<Uri> GetRefreshTokensUrlAsync() => Task.FromResult(new Uri(_baseAddress, "refresh-tokens"));
        }
    }
}
