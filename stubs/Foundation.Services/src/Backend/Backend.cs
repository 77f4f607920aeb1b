// Stands in for Foundation.Backend of the maker's SDK (the client of the account, linking,
// subscription and purchase backend), which is not available, with an in-process stand-in of that
// backend: an e-mail sign-in is the Aura auth service's sign-in of that account, and an SSO sign-in
// exchanges the link's token (a refresh token that service issued) for a session, so the tokens it
// hands out are ones that service can refresh. Device linking takes any e-mail. An account stays
// free and unpaid; only a test's own call (GrantSubscription) sets another state.
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Foundation.Common.Rpc.Subscription;
using Foundation.Composition;
using Foundation.ServiceDiscovery.Configuration;
using Foundation.ServiceDiscovery.Configuration.AuraPlatform;
using Foundation.UnifiedApi;
using Newtonsoft.Json.Linq;

namespace Foundation.Backend
{
    /// <summary>The requests the client sends to the backend.</summary>
    public interface IApiClient
    {
        Task<SubscriptionStatus> SignIn(SignInInfo signInInfo);

        Task<SubscriptionStatus> SignOut();

        Task<DeviceLinkStatus> LinkDevice(string email);

        Task<SubscriptionStatus> QuerySubscription();

        Task<SubscriptionConfiguration> QuerySubscriptionConfiguration();

        Task<PurchaseReceipt> Purchase(string plan, PaymentDetails details);

        Task<GoogleSigninStatus> SubmitGoogleSigninRequest(GoogleSigninInfo signInInfo);

        Task<SubscriptionStatus> SubmitAVUserSignInRequest(AVUserSignInInfo signInInfo);

        /// <summary>Activates the PassWatch application of the account's bundle.</summary>
        Task PassWatchCreate();
    }

    /// <summary>The backend stand-in: one account session of this device, kept in memory.</summary>
    public sealed class LocalApiClient : IApiClient
    {
        private const int MaxDevices = 5;
        private static readonly HttpClient Http = new HttpClient();

        private readonly IServiceConfigurationDiscoverer<AuraPlatformConfig> _auraConfiguration;
        private readonly object _sync = new object();
        private string _login;
        private string _pendingLinkEmail;
        private SubscriptionPackage[] _packages = Array.Empty<SubscriptionPackage>();
        private BundleConfig _bundleConfig;

        /// <param name="auraConfiguration">Where the Aura auth service is, as service discovery names it.</param>
        public LocalApiClient(IServiceConfigurationDiscoverer<AuraPlatformConfig> auraConfiguration)
        {
            _auraConfiguration = auraConfiguration;
        }

        public async Task<SubscriptionStatus> SignIn(SignInInfo signInInfo)
        {
            if (signInInfo == null || string.IsNullOrWhiteSpace(signInInfo.Login) || string.IsNullOrEmpty(signInInfo.Password))
            {
                throw new UnifiedApiException("Invalid credentials.");
            }

            var login = signInInfo.Login.Trim();
            return SignInAs(login, await PostToAuraAsync("login", new JObject { ["alias"] = login, ["password"] = signInInfo.Password }).ConfigureAwait(false));
        }

        public Task<SubscriptionStatus> SignOut()
        {
            lock (_sync)
            {
                _login = null;
                _pendingLinkEmail = null;
                return Task.FromResult(CreateStatus());
            }
        }

        /// <summary>
        /// A device already signed in to this e-mail is linked at once; otherwise the backend waits for
        /// the e-mail's confirmation, which the stand-in takes as given on the next status query.
        /// </summary>
        public Task<DeviceLinkStatus> LinkDevice(string email)
        {
            if (string.IsNullOrWhiteSpace(email) || !email.Contains("@"))
            {
                return Task.FromResult(DeviceLinkStatus.LinkingFailed);
            }

            lock (_sync)
            {
                if (string.Equals(_login, email.Trim(), StringComparison.OrdinalIgnoreCase))
                {
                    return Task.FromResult(DeviceLinkStatus.Linked);
                }

                _pendingLinkEmail = email.Trim();
                return Task.FromResult(DeviceLinkStatus.WaitingForEmailConfirmation);
            }
        }

        public Task<SubscriptionStatus> QuerySubscription()
        {
            lock (_sync)
            {
                if (_pendingLinkEmail != null)
                {
                    _login = _pendingLinkEmail;
                    _pendingLinkEmail = null;
                }

                return Task.FromResult(CreateStatus());
            }
        }

        public Task<SubscriptionConfiguration> QuerySubscriptionConfiguration()
        {
            return Task.FromResult(new SubscriptionConfiguration
            {
                Products = new[]
                {
                    new Product { Id = "premium_1m", BatchId = 1, Duration = new ProductDuration { Months = 1 } },
                    new Product { Id = "premium_12m", BatchId = 2, Duration = new ProductDuration { Months = 12 } },
                }
            });
        }

        /// <summary>No payment is taken here: every purchase is refused.</summary>
        public Task<PurchaseReceipt> Purchase(string plan, PaymentDetails details)
        {
            return Task.FromResult(new PurchaseReceipt { Error = PurchaseError.NotAvailable });
        }

        public Task<GoogleSigninStatus> SubmitGoogleSigninRequest(GoogleSigninInfo signInInfo)
        {
            if (string.IsNullOrEmpty(signInInfo?.IdToken))
            {
                return Task.FromResult(new GoogleSigninStatus { Success = false });
            }

            SignInAs("google-" + Hash(signInInfo.IdToken) + "@localhost", null);
            return Task.FromResult(new GoogleSigninStatus { Success = true });
        }

        /// <summary>The link's token is a refresh token of the Aura auth service: the session is its account's.</summary>
        public async Task<SubscriptionStatus> SubmitAVUserSignInRequest(AVUserSignInInfo signInInfo)
        {
            if (string.IsNullOrEmpty(signInInfo?.DeviceHash) || string.IsNullOrEmpty(signInInfo.Token))
            {
                throw new UnifiedApiException("Invalid antivirus sign-in request.");
            }

            var tokens = await PostToAuraAsync("refresh-tokens", new JObject { ["refresh_token"] = signInInfo.Token }).ConfigureAwait(false);
            var payload = ((string)tokens["access_token"]).Split('.')[1].Replace('-', '+').Replace('_', '/');
            var claims = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '='))));
            return SignInAs((string)claims["aud"], tokens);
        }

        public Task PassWatchCreate()
        {
            lock (_sync)
            {
                var passWatch = _bundleConfig?.Applications?.FirstOrDefault(x => x.Id == "PW");
                if (_login == null || passWatch == null)
                {
                    throw new UnifiedApiException("PassWatch is not part of this account's bundle.");
                }

                passWatch.IsRedeemed = true;
                return Task.CompletedTask;
            }
        }

        /// <summary>Test hook: gives the signed-in account a paid package and a bundle.</summary>
        public void GrantSubscription(DateTime expirationDate, params string[] bundleApplications)
        {
            lock (_sync)
            {
                _packages = new[] { new SubscriptionPackage { Id = "premium", ExpirationDate = expirationDate } };
                _bundleConfig = new BundleConfig
                {
                    Applications = bundleApplications.Select(x => new BundleApplication { Id = x }).ToArray()
                };
            }
        }

        /// <summary>Posts to the Aura auth service; a refusal (an unknown account, a used token) fails the sign-in.</summary>
        private async Task<JObject> PostToAuraAsync(string path, JObject body)
        {
            using (var request = new HttpRequestMessage(HttpMethod.Post, new Uri(_auraConfiguration.DefaultConfiguration.Domains.First(), path)))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("ApiKey", "backend");
                request.Content = new StringContent(body.ToString(), Encoding.UTF8, "application/json");
                using (var response = await Http.SendAsync(request).ConfigureAwait(false))
                {
                    var reply = JObject.Parse(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
                    if (!response.IsSuccessStatusCode)
                    {
                        throw new UnifiedApiException((string)reply["message"] ?? response.ReasonPhrase);
                    }

                    return reply;
                }
            }
        }

        private SubscriptionStatus SignInAs(string login, JObject tokens)
        {
            lock (_sync)
            {
                _login = login;
                _pendingLinkEmail = null;
                return CreateStatus(tokens);
            }
        }

        private SubscriptionStatus CreateStatus(JObject tokens = null)
        {
            var signedIn = _login != null;
            var status = new SubscriptionStatus
            {
                IsAnonymous = !signedIn,
                Login = signedIn ? _login : string.Empty,
                DevicesUsed = signedIn ? 1 : 0,
                DevicesMax = signedIn ? MaxDevices : 1,
                Packages = signedIn ? _packages.ToArray() : Array.Empty<SubscriptionPackage>(),
                BundleConfig = signedIn ? _bundleConfig : null,
                TrialPeriod = SubscriptionPeriod.Unspecified,
            };
            if (signedIn && tokens != null)
            {
                status.JWTToken = (string)tokens["access_token"];
                status.JWTRefreshToken = (string)tokens["refresh_token"];
            }

            return status;
        }

        private static string Hash(string text)
        {
            using (var sha = SHA256.Create())
            {
                var bytes = sha.ComputeHash(Encoding.UTF8.GetBytes(text.ToLowerInvariant()));
                return BitConverter.ToString(bytes, 0, 8).Replace("-", string.Empty).ToLowerInvariant();
            }
        }
    }

    /// <summary>Registers the backend client.</summary>
    public sealed class BackendComponent : ICompositionComponent
    {
        public void Register(ICompositionRegistrar registrar)
        {
            registrar.RegisterSingleton<IApiClient, LocalApiClient>();
        }
    }
}
