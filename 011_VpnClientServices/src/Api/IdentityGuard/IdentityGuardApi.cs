/*
 * Talks to a remote alerts service over HTTP for the signed-in user: a GET fetches alert data and
 * deserialises it, and a POST submits an email address as a result query. Both calls build the URL
 * from the first domain in the discovered default configuration and send a JWT from the auth
 * service as the Authorization header. If the first reply is 401, each call resends once with a
 * force-refreshed token. Transport failures, cancellations and serialization errors during sending
 * are rethrown as the API's own exception types. One HttpClient is created in the constructor and
 * serves every request until Dispose.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Foundation.Annotations;
using Foundation.AuraPlatform;
using Foundation.AuraPlatform.Auth;
using Foundation.Auth;
using Foundation.Common.Web;
using Foundation.ServiceDiscovery.Configuration;
using Foundation.ServiceDiscovery.Configuration.AuraPlatform;
using NLog;
using Vpn.Client.Services.Api.IdentityGuard.Requests;
using Vpn.Client.Services.Api.IdentityGuard.Responses;
using Vpn.Client.Services.Subscription;

namespace Vpn.Client.Services.Api.IdentityGuard
{
    public sealed class IdentityGuardApi : IIdentityGuardApi
    {
        /// <summary>
        /// These paths are joined to the domain string by plain concatenation, with no separator
        /// added, so the domain value decides the exact URL prefix.
        /// </summary>
        private const string DarkWebAlertsEndpoint = "/api/dark-web-alerts";
        private const string ResultEndpoint = "/api/result";

        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        private readonly HttpClient _httpClient;
        private readonly IJWTAuthService _jwtAuthService;
        private readonly ISubscriptionService _subscriptionService;
        private readonly IServiceConfigurationDiscoverer<AuraPlatformConfig> _auraServiceConfigurationDiscoverer;

        public IdentityGuardApi(
            IHttpMessageHandlerFactory httpMessageHandlerFactory,
            IJWTAuthService jwtAuthService,
            ISubscriptionService subscriptionService,
            IServiceConfigurationDiscoverer<AuraPlatformConfig> auraServiceConfigurationDiscoverer)
        {
            // The factory is validated but not kept; it is used once below to create the message
            // handler, keyed by this class's runtime type.
            Check.NotNull(httpMessageHandlerFactory, nameof(httpMessageHandlerFactory));
            _jwtAuthService = Check.NotNull(jwtAuthService, nameof(jwtAuthService));
            _auraServiceConfigurationDiscoverer = Check.NotNull(auraServiceConfigurationDiscoverer, nameof(auraServiceConfigurationDiscoverer));
            _subscriptionService = Check.NotNull(subscriptionService, nameof(subscriptionService));

            // The client wraps the created handler and is reused by both operations and by their
            // retries until Dispose is called.
            _httpClient = new HttpClient(httpMessageHandlerFactory.Create(GetType()));
        }

        public bool IsAvailable
        {
            get
            {
                // The null-conditional chain yields null when no bundle config or application list
                // is loaded. Comparing with true turns that null into false, so this is true only
                // when some listed application has the id "identity_guard".
                return _subscriptionService.BundleConfig?.Applications?.Any(item => item.Id == "identity_guard") == true;
            }
        }

        private HttpClient HttpClient => _httpClient;

        private IJWTAuthService JwtAuthService => _jwtAuthService;

        private ISubscriptionService SubscriptionService => _subscriptionService;

        private IServiceConfigurationDiscoverer<AuraPlatformConfig> AuraServiceConfigurationDiscoverer => _auraServiceConfigurationDiscoverer;

        public async Task<AlertsResponse> GetAlertsAsync()
        {
            Logger.Trace(CultureInfo.InvariantCulture, $"> {nameof(GetAlertsAsync)}()");

            // First throws if the domain list is empty; this happens before the try, so no request
            // exists yet and nothing needs disposing.
            var platformUrl = AuraServiceConfigurationDiscoverer.DefaultConfiguration.IdentityGuardDomains.First();
            var requestUrl = $"{platformUrl}{DarkWebAlertsEndpoint}";

            // Declared outside the try so the finally block can dispose it. It stays null if
            // getting the token throws before assignment.
            HttpRequestMessage request = null;

            try
            {
                var token = await JwtAuthService.GetJWTToken().ConfigureAwait(false);
                request = CreateRequest(token, requestUrl);

                HttpResponseMessage response = null;
                // These catches cover the first send, the forced refresh and the retry send, but
                // not the initial GetJWTToken call, whose exceptions propagate unchanged.
                try
                {
                    response = await HttpClient.SendAsync(request).ConfigureAwait(false);

                    // A 401 causes exactly one retry. Whatever the retry returns, including
                    // another 401, becomes the final response. Other non-success statuses are not
                    // treated as errors here and go on to logging and deserialisation.
                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        // In most cases attempt to refresh the JWT token only after we receive a 401 response
                        var forceRefreshToken =
                            await JwtAuthService.ForceRefreshJWTToken().ConfigureAwait(false);
                        // The retry request is disposed as soon as its send completes; the first
                        // request is disposed in the outer finally.
                        using (var retryRequest = CreateRequest(forceRefreshToken, requestUrl))
                        {
                            response = await HttpClient.SendAsync(retryRequest).ConfigureAwait(false);
                        }
                    }
                }
                catch (SerializationException ex)
                {
                    throw new AuthApiException($"Error while deserialising the response for user. {ex.GetBaseException().Message}", ex);
                }
                catch (HttpRequestException ex)
                {
                    throw new AuthApiRequestException(ex.GetBaseException().Message, ex);
                }
                catch (OperationCanceledException ex)
                {
                    throw new AuthApiRequestException("API operation cancelled", ex);
                }

                // The body is logged before it is deserialised, so at trace level the content is
                // read twice: once as a string and once as JSON.
                await LogResponseAsync(response).ConfigureAwait(false);
                var contentResponse = await ReadContentResponseAsync<AlertsResponse>(response).ConfigureAwait(false);

                // Null comes back when the response has no content or when JSON deserialisation
                // threw SerializationException, which is already logged as a warning. Both cases
                // become an AuthApiException.
                if (contentResponse == null)
                {
                    throw new AuthApiException("Invalid response from Alerts API");
                }

                return contentResponse;
            }
            finally
            {
                request?.Dispose();
            }
        }

        /// <summary>
        /// Only a successful send is checked; the response body is never deserialised. A
        /// non-success status, even after the retry, completes without an exception once it is
        /// logged.
        /// </summary>
        public async Task QueryResultAsync(string email)
        {
            Logger.Trace(CultureInfo.InvariantCulture, $"> {nameof(GetAlertsAsync)}()");

            var platformUrl = AuraServiceConfigurationDiscoverer.DefaultConfiguration.IdentityGuardDomains.First();
            var requestUrl = $"{platformUrl}{ResultEndpoint}";

            HttpRequestMessage request = null;

            try
            {
                var token = await JwtAuthService.GetJWTToken().ConfigureAwait(false);
                // The email overload builds a POST with a JSON body, and the same email is sent
                // again in the retry request.
                request = CreateRequest(token, requestUrl, email);

                HttpResponseMessage response = null;
                try
                {
                    response = await HttpClient.SendAsync(request).ConfigureAwait(false);

                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        // In most cases attempt to refresh the JWT token only after we receive a 401 response
                        var forceRefreshToken = await JwtAuthService.ForceRefreshJWTToken().ConfigureAwait(false);
                        using (var retryRequest = CreateRequest(forceRefreshToken, requestUrl, email))
                        {
                            response = await HttpClient.SendAsync(retryRequest).ConfigureAwait(false);
                        }
                    }
                }
                catch (SerializationException ex)
                {
                    throw new AuthApiException($"Error while deserialising the response for user. {ex.GetBaseException().Message}", ex);
                }
                catch (HttpRequestException ex)
                {
                    throw new AuthApiRequestException(ex.GetBaseException().Message, ex);
                }
                catch (OperationCanceledException ex)
                {
                    throw new AuthApiRequestException("API operation cancelled", ex);
                }

                await LogResponseAsync(response).ConfigureAwait(false);
            }
            finally
            {
                request?.Dispose();
            }
        }

        public void Dispose()
        {
            // Disposing the client also disposes the handler it was built with. No request can be
            // sent after this.
            HttpClient.Dispose();
        }

        private static async Task LogResponseAsync(HttpResponseMessage response)
        {
            // The body is read only when trace logging is enabled; otherwise the response content
            // is left untouched. A missing content object is logged as "-".
            if (Logger.IsTraceEnabled)
            {
                var responseBody = response.Content != null
                    ? await response.Content.ReadAsStringAsync().ConfigureAwait(false)
                    : "-";
                Logger.Trace("< {0} {1}", response.RequestMessage.RequestUri, responseBody);
            }
        }

        private static async Task<TContent> ReadContentResponseAsync<TContent>(HttpResponseMessage response)
        {
            Check.NotNull(response, nameof(response));

            if (response.Content != null)
            {
                try
                {
                    // SerializationException is caught and logged with the raw body, and the
                    // method falls through to default(TContent), which is null for reference types
                    // such as AlertsResponse. Other exception types propagate to the caller.
                    return await response.Content.ReadAsJsonAsync<TContent>().ConfigureAwait(false);
                }
                catch (SerializationException ex)
                {
                    var responseBody = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    Logger.Warn(ex, "Unrecognized message type received. Response body: {0}", responseBody);
                }
            }

            return default(TContent);
        }

        private static HttpRequestMessage CreateRequest(IAuthToken token, string requestUrl)
        {
            // The header value is the Value of the converted token. Both overloads build the
            // header the same way and differ only in method and body.
            var authToken = token.ToAuthToken();
            var request = new HttpRequestMessageBuilder(HttpMethod.Get, new Uri(requestUrl))
                .WithAuthorizationHeader("Authorization", authToken.Value)
                .Build();
            return request;
        }

        private static HttpRequestMessage CreateRequest(IAuthToken token, string requestUrl, string email)
        {
            var authToken = token.ToAuthToken();
            var request = new HttpRequestMessageBuilder(HttpMethod.Post, new Uri(requestUrl))
                .WithAuthorizationHeader("Authorization", authToken.Value)
                .WithJsonContent(new QueryRequest(email))
                .Build();
            return request;
        }
    }
}
