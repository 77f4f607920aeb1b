/*
 * Runs the identity-monitoring and password-service clients over the auth bundle as CreateServices
 * joins it. CreateServices builds the client container, then a separate SimpleInjector composition
 * for the Aura platform that reads the same configuration file. It copies that composition's auth
 * API, token-details provider and HTTP handler factory into the client registry, then registers
 * JWTAuthService, IdentityGuardApi and PassWatchApi by type. Each test signs an account in at the
 * Aura server that ClientServices starts and hands the resulting tokens to IJWTAuthService. It
 * then drives subscription updates or a token refresh through that session.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Foundation.AuraPlatform;
using Foundation.AuraPlatform.Auth;
using Foundation.Auth;
using Foundation.Composition;
using Foundation.Composition.SimpleInjector;
using Foundation.ServiceDiscovery;
using Foundation.ServiceDiscovery.Configuration;
using Foundation.ServiceDiscovery.Configuration.AuraPlatform;
using Newtonsoft.Json.Linq;
using Vpn.Client.Services.Api;
using Vpn.Client.Services.Api.IdentityGuard;
using Vpn.Client.Services.Api.PassWatch;
using Vpn.Client.Services.ApplicationSettings;
using Vpn.Client.Services.Subscription;
using Xunit;
using ZenneBex.Executable.Services.Api;

namespace Vpn.Client.Services.Tests
{
    /// <summary>
    /// The bundle as the program joins it: the Aura auth API of Foundation.AuraPlatform with the
    /// services' key, URLs and HTTP handler, JWTAuthService over it, IdentityGuard and PassWatch.
    /// </summary>
    public sealed class BundleTests
    {
        /// <summary>
        /// The IdentityGuardServer listens on this port, and CreateServices writes the same port
        /// into IdentityGuardDomains, so IdentityGuardApi calls reach that server.
        /// </summary>
        private const int IdentityGuardPort = 5123;

        [Fact]
        public async Task DarkWebScan_FindsTheBreachesOfTheScannedEmail_AndPassWatchActivates()
        {
            using var identityGuard = new IdentityGuardServer.IdentityGuardServer(IdentityGuardPort);
            // Seeds the one breach the scan later finds; its source name is what the alert assert
            // reads back.
            identityGuard.AddBreach("user@example.com", "shop.example", new DateTime(2024, 5, 1));
            identityGuard.Start();
            using var services = CreateServices();
            services.Aura.AddAccount("user@example.com", "secret");
            var identityGuardApi = services.Resolve<IIdentityGuardApi>();
            var passWatch = services.Resolve<IPassWatchApi>();
            var subscription = services.Resolve<ISubscriptionService>();
            // The backend sign-in returns the JWT pair, which is stored in IJWTAuthService as an
            // external session before the first subscription update.
            var status = await services.Backend.SignIn(new Foundation.Common.Rpc.Subscription.SignInInfo { Login = "user@example.com", Password = "secret" });
            services.Resolve<IJWTAuthService>().StoreExternalSession(status.JWTToken, status.JWTRefreshToken);
            await subscription.UpdateSubscriptionInfo();
            // No subscription has been granted yet, so neither product reports itself available.
            Assert.False(identityGuardApi.IsAvailable);
            Assert.False(passWatch.IsAvailable);

            // Grants a year-long subscription carrying both product identifiers; the update right
            // after it refreshes what the clients read before the scan runs.
            services.Backend.GrantSubscription(DateTime.UtcNow.AddYears(1), "identity_guard", "PW");
            await subscription.UpdateSubscriptionInfo();
            await identityGuardApi.QueryResultAsync("user@example.com");
            var alerts = await identityGuardApi.GetAlertsAsync();
            await passWatch.Activate();
            // One more update after Activate, so the final asserts read the subscription state as
            // refreshed after activation.
            await subscription.UpdateSubscriptionInfo();

            Assert.True(identityGuardApi.IsAvailable);
            Assert.Equal(1, alerts.Total);
            Assert.Equal("shop.example", alerts.Content.Single().Payload.Source.Name);
            Assert.True(passWatch.IsAvailable);
            Assert.True(passWatch.IsRedeemed);
        }

        [Fact]
        public async Task JwtAuthService_RefreshesAnExpiredAccessToken_AndKeepsTheNewSession()
        {
            using var services = CreateServices();
            // With a one-second access-token lifetime, the 2.5-second wait below leaves the stored
            // token expired when GetJWTToken is called, so that call has to refresh it.
            services.Aura.AccessTokenLifetime = TimeSpan.FromSeconds(1);
            services.Aura.AddAccount("user@example.com", "secret");
            var authApi = services.Resolve<IAuthApi>();
            var jwt = services.Resolve<IJWTAuthService>();
            var settings = services.Resolve<IApplicationSettingsService>();
            var tokens = await authApi.SignInAsync("user@example.com", "secret");
            // The original token strings are kept in tokens, so the asserts can show that both
            // were replaced.
            jwt.StoreExternalSession(tokens.AccessToken.ToString(), tokens.RefreshToken.ToString());
            Assert.True(await jwt.IsJwtInitialized());

            await Task.Delay(TimeSpan.FromSeconds(2.5));
            var fresh = await jwt.GetJWTToken();

            Assert.NotEqual(tokens.AccessToken.ToString(), fresh.ToString());
            // The refreshed access token is the one persisted in settings, and the persisted
            // refresh token differs from the original, so the refresh replaced both halves of the
            // session.
            Assert.Equal(fresh.ToString(), settings.JwtToken.Value);
            Assert.NotEqual(tokens.RefreshToken.ToString(), settings.JwtRefreshToken.Value);
            // The token-details provider taken from the Aura composition must date the new token's
            // validity into the future.
            Assert.True(await services.Resolve<IAuthTokenDetailsProvider>().GetValidToAsync(fresh) > DateTime.UtcNow);
        }

        /// <summary>
        /// The configure callback adds IdentityGuardDomains before ClientServices writes its
        /// configuration file; the Aura composition then reads that same file through
        /// ConfigurationPath, so both containers see one configuration.
        /// </summary>
        private static ClientServices CreateServices()
        {
            var services = new ClientServices(configure: x => x["AuraPlatform"]["IdentityGuardDomains"] = new JArray($"http://127.0.0.1:{IdentityGuardPort}"));
            var aura = new SimpleInjectorCompositor().Create("Aura")
                .AddComponent(new AuraPlatformComponent())
                .AddComponent(CompositionComponent.Create(r => r
                    .RegisterInstance<IServiceConfigurationDiscoverer<AuraPlatformConfig>>(
                        new ServiceConfigurationDiscoverer<AuraPlatformConfig>(new LocalConfigurationProvider(services.ConfigurationPath)))
                    .RegisterSingleton<IHttpMessageHandlerFactory, HttpMessageHandlerFactory>()
                    .RegisterSingleton<IAuthApiKeyProvider, AuthApiKeyProvider>()
                    .RegisterSingleton<IAuthApiUrlsSource, AuthApiUrlsSource>()))
                .Build();
            // The objects are taken out of the Aura container and registered as instances, so the
            // client registry hands out the very objects the Aura composition built, and the
            // services registered below by type are constructed with them.
            services.Registry.RegisterInstance(typeof(IAuthApi), aura.GetInstance<IAuthApi>());
            services.Registry.RegisterInstance(typeof(IAuthTokenDetailsProvider), aura.GetInstance<IAuthTokenDetailsProvider>());
            services.Registry.RegisterInstance(typeof(IHttpMessageHandlerFactory), aura.GetInstance<IHttpMessageHandlerFactory>());
            services.Registry.RegisterSingleton(typeof(IJWTAuthService), typeof(JWTAuthService));
            services.Registry.RegisterSingleton(typeof(IIdentityGuardApi), typeof(IdentityGuardApi));
            services.Registry.RegisterSingleton(typeof(IPassWatchApi), typeof(PassWatchApi));
            return services;
        }
    }
}
