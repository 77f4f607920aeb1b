// Stands in for Foundation.Backend of the maker's SDK (the client of the account, linking,
// subscription and purchase backend), which is not available, with an in-process stand-in of that
// backend: sign-in and device linking let the code run (any e-mail, a non-empty password), and an
// account stays free and unpaid. Only a test's own call (GrantSubscription) sets another state.
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Foundation.Common.Rpc.Subscription;
using Foundation.Composition;
using Foundation.UnifiedApi;
using Newtonsoft.Json;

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
        private static readonly TimeSpan AccessTokenLifetime = TimeSpan.FromHours(1);
        private static readonly TimeSpan RefreshTokenLifetime = TimeSpan.FromDays(30);

        private readonly object _sync = new object();
        private string _login;
        private string _pendingLinkEmail;
        private SubscriptionPackage[] _packages = Array.Empty<SubscriptionPackage>();
        private BundleConfig _bundleConfig;

        public Task<SubscriptionStatus> SignIn(SignInInfo signInInfo)
        {
            if (signInInfo == null || string.IsNullOrWhiteSpace(signInInfo.Login) || string.IsNullOrEmpty(signInInfo.Password))
            {
                throw new UnifiedApiException("Invalid credentials.");
            }

            return Task.FromResult(SignInAs(signInInfo.Login.Trim()));
        }

        public Task<SubscriptionStatus> SignOut()
        {
            lock (_sync)
            {
                _login = null;
                _pendingLinkEmail = null;
                return Task.FromResult(CreateStatus(withTokens: false));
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

                return Task.FromResult(CreateStatus(withTokens: false));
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

            SignInAs("google-" + Hash(signInInfo.IdToken) + "@localhost");
            return Task.FromResult(new GoogleSigninStatus { Success = true });
        }

        public Task<SubscriptionStatus> SubmitAVUserSignInRequest(AVUserSignInInfo signInInfo)
        {
            if (string.IsNullOrEmpty(signInInfo?.DeviceHash) || string.IsNullOrEmpty(signInInfo.Token))
            {
                throw new UnifiedApiException("Invalid antivirus sign-in request.");
            }

            return Task.FromResult(SignInAs("av-" + Hash(signInInfo.DeviceHash) + "@localhost"));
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

        private SubscriptionStatus SignInAs(string login)
        {
            lock (_sync)
            {
                _login = login;
                _pendingLinkEmail = null;
                return CreateStatus(withTokens: true);
            }
        }

        private SubscriptionStatus CreateStatus(bool withTokens)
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
            if (signedIn && withTokens)
            {
                var now = DateTime.UtcNow;
                status.JWTToken = CreateToken(_login, now + AccessTokenLifetime);
                status.JWTRefreshToken = CreateToken(_login, now + RefreshTokenLifetime);
            }

            return status;
        }

        /// <summary>An unsigned JWT that names the account and when it expires.</summary>
        private static string CreateToken(string login, DateTime expires)
        {
            var header = new { alg = "none", typ = "JWT" };
            var payload = new
            {
                sub = Hash(login),
                aud = login,
                iat = new DateTimeOffset(DateTime.UtcNow).ToUnixTimeSeconds(),
                exp = new DateTimeOffset(expires).ToUnixTimeSeconds(),
                jti = Guid.NewGuid().ToString("N"),
            };
            return Base64Url(JsonConvert.SerializeObject(header)) + "." + Base64Url(JsonConvert.SerializeObject(payload)) + ".";
        }

        private static string Base64Url(string text) =>
            Convert.ToBase64String(Encoding.UTF8.GetBytes(text)).TrimEnd('=').Replace('+', '-').Replace('/', '_');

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
