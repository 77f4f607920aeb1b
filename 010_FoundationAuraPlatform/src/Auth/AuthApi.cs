/*
 * Base for a client of an HTTP auth service. Derived classes supply sign-in, while sign-out and
 * token refresh are shared here. Each shared call gets its URL from the URL source and the key
 * from the key provider, then posts a JSON body with an ApiKey authorization header. Transport
 * failures and error status codes are turned into auth exceptions. Responses are logged at trace
 * level before their status is checked, and one HttpClient, built in the constructor, serves every
 * call until Dispose.
 */
using System;
using System.Globalization;
using System.Net;
using System.Net.Http;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Foundation.Annotations;
using Foundation.Auth;
using Foundation.AuraPlatform.Auth.Dto;
using Foundation.Common.Web;
using NLog;

namespace Foundation.AuraPlatform.Auth
{
    internal abstract class AuthApi : IAuthApi
    {
        #region Constants

        protected static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Authorization scheme name, exposed to derived classes; the shared methods below pass the
        /// same text as a literal.
        /// </summary>
        protected const string HttpApiKeyAuthTokenType = "ApiKey";

        #endregion

        #region Fields

        private readonly HttpClient httpClient;
        private readonly IAuthApiKeyProvider apiKeyProvider;
        private readonly IAuthApiUrlsSource urlsSource;

        #endregion

        #region Properties

        protected HttpClient HttpClient { get { return httpClient; } }
        protected IAuthApiKeyProvider ApiKeyProvider { get { return apiKeyProvider; } }
        protected IAuthApiUrlsSource UrlsSource { get { return urlsSource; } }

        #endregion

        #region Constructors

        protected AuthApi(IHttpMessageHandlerFactory httpMessageHandlerFactory, IAuthApiKeyProvider apiKeyProvider, IAuthApiUrlsSource urlsSource)
        {
            Check.NotNull(httpMessageHandlerFactory, nameof(httpMessageHandlerFactory));
            Check.NotNull(apiKeyProvider, nameof(apiKeyProvider));
            Check.NotNull(urlsSource, nameof(urlsSource));

            // GetType() returns the concrete derived type, so the factory can choose a handler for
            // that subclass rather than for this base class.
            httpClient = new HttpClient(httpMessageHandlerFactory.Create(GetType()));
            this.apiKeyProvider = apiKeyProvider;
            this.urlsSource = urlsSource;
        }

        #endregion

        #region Methods

        public abstract Task<SessionTokens> SignInAsync(string userAlias, string password);

        /// <summary>
        /// A successful sign-out returns nothing and its response body is not read; only failures
        /// are inspected.
        /// </summary>
        public async Task SignOutAsync(IAuthToken refreshToken)
        {
            Logger.Trace(CultureInfo.InvariantCulture, "");
            AuraAuthToken refreshAuthToken = refreshToken.ToAuthToken();

            Uri signOutUri = await UrlsSource.GetSignOutUrlAsync().ConfigureAwait(false);
            string apiKey = await ApiKeyProvider.ApiKey.ConfigureAwait(false);

            // Only the raw token value from the converted refresh token is sent, wrapped in the
            // JSON request body.
            SignOutRequest requestContent = new SignOutRequest(refreshAuthToken.Value);

            using (HttpRequestMessage request = new HttpRequestMessageBuilder(HttpMethod.Post, signOutUri)
                .WithAuthorizationHeader("ApiKey", apiKey)
                .WithJsonContent(requestContent)
                .Build())
            {
                HttpResponseMessage response;

                // Exceptions from sending are mapped: serialization problems become
                // AuthApiException, network failures become AuthApiRequestException with the
                // innermost message, and cancellation is reported as a timeout because no
                // cancellation token is passed here.
                try
                {
                    response = await HttpClient.SendAsync(request).ConfigureAwait(false);
                }
                catch (SerializationException e)
                {
                    throw new AuthApiException("Request contains invalid data: " + e.GetBaseException().Message, e);
                }
                catch (HttpRequestException e)
                {
                    throw new AuthApiRequestException(e.GetBaseException().Message, e);
                }
                catch (OperationCanceledException e)
                {
                    throw new AuthApiRequestException("Request have been cancelled by timeout.", e);
                }

                // Tracing runs before the status check, so failed responses are logged as well as
                // successful ones.
                await TraceResponse(response).ConfigureAwait(false);

                if (!response.IsSuccessStatusCode)
                {
                    ErrorResponse errorContent = await ExtractResponseContentAsync<ErrorResponse>(response).ConfigureAwait(false);
                    // ExtractResponseContentAsync returns null when the body is missing or is not
                    // valid ErrorResponse JSON, so the HTTP reason phrase is used instead.
                    string errorMessage = errorContent?.Message ?? response.ReasonPhrase;

                    // A 401 becomes SessionTokensException, keeping rejected tokens apart from
                    // other failures. Any other status includes its number; for example, a 503
                    // whose body message is "down" gives "API communication failed - 503: down".
                    throw response.StatusCode == HttpStatusCode.Unauthorized
                        ? (Exception) new SessionTokensException(errorMessage)
                        : new AuthApiException(String.Format("API communication failed - {0}: {1}", (int)response.StatusCode, errorMessage));
                }
            }
        }

        /// <summary>
        /// Follows the same request and error path as SignOutAsync, then reads a new token pair
        /// from the successful response.
        /// </summary>
        public async Task<SessionTokens> RefreshTokensAsync(IAuthToken refreshToken)
        {
            Logger.Trace(CultureInfo.InvariantCulture, "");
            AuraAuthToken refreshAuthToken = refreshToken.ToAuthToken();

            Uri refreshTokensUri = await UrlsSource.GetRefreshTokensUrlAsync().ConfigureAwait(false);
            string apiKey = await ApiKeyProvider.ApiKey.ConfigureAwait(false);

            RefreshTokenRequest requestContent = new RefreshTokenRequest(refreshAuthToken.Value);

            using (HttpRequestMessage request = new HttpRequestMessageBuilder(HttpMethod.Post, refreshTokensUri)
                .WithAuthorizationHeader("ApiKey", apiKey)
                .WithJsonContent(requestContent)
                .Build())
            {
                HttpResponseMessage response;

                try
                {
                    response = await HttpClient.SendAsync(request).ConfigureAwait(false);
                }
                catch (SerializationException e)
                {
                    throw new AuthApiException("Request contains invalid data: " + e.GetBaseException().Message, e);
                }
                catch (HttpRequestException e)
                {
                    throw new AuthApiRequestException(e.GetBaseException().Message, e);
                }
                catch (OperationCanceledException e)
                {
                    throw new AuthApiRequestException("Request have been cancelled by timeout.", e);
                }

                await TraceResponse(response).ConfigureAwait(false);

                if (!response.IsSuccessStatusCode)
                {
                    ErrorResponse errorContent = await ExtractResponseContentAsync<ErrorResponse>(response).ConfigureAwait(false);
                    string errorMessage = errorContent?.Message ?? response.ReasonPhrase;

                    throw response.StatusCode == HttpStatusCode.Unauthorized
                        ? (Exception) new SessionTokensException(errorMessage)
                        : new AuthApiException(String.Format("API communication failed - {0}: {1}", (int)response.StatusCode, errorMessage));
                }

                RefreshTokenResponse responseContent = await ExtractResponseContentAsync<RefreshTokenResponse>(response).ConfigureAwait(false);

                // Null here means the body was absent, failed to parse, or was the JSON literal
                // null.
                if (responseContent == null)
                {
                    throw new AuthApiException("Empty API response");
                }

                // Both returned strings are wrapped as they are; neither is checked for null or
                // empty before use.
                return new SessionTokens(new AuraAuthToken(responseContent.AccessToken), new AuraAuthToken(responseContent.RefreshToken));
            }
        }

        /// <summary>
        /// Disposing the HttpClient also disposes the handler it was built with, since the
        /// constructor did not ask it to keep the handler.
        /// </summary>
        public void Dispose()
        {
            HttpClient.Dispose();
        }

        /// <summary>
        /// Never throws for missing or unparseable content: both cases yield default(TContent),
        /// which is null for the DTO types used here. Exceptions other than SerializationException
        /// still propagate.
        /// </summary>
        protected static async Task<TContent> ExtractResponseContentAsync<TContent>(HttpResponseMessage response)
        {
            Check.NotNull(response, nameof(response));

            if (response.Content != null)
            {
                try
                {
                    return await response.Content.ReadAsJsonAsync<TContent>().ConfigureAwait(false);
                }
                catch (SerializationException e)
                {
                    // The raw text is read only to log it; the failed parse is then swallowed and
                    // the method falls through to return the default.
                    string responseContentString = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    Logger.Warn(e, "Failed to parse API message: `{0}`", responseContentString);
                }
            }

            return default(TContent);
        }

        protected static async Task TraceResponse(HttpResponseMessage response)
        {
            // The trace check skips reading the body as a string when trace logging is off.
            if (Logger.IsTraceEnabled)
            {
                string responseContentString = response.Content != null
                    ? await response.Content.ReadAsStringAsync().ConfigureAwait(false)
                    : "<no content>";

                // The URL comes from the request attached to the response, so the log shows which
                // endpoint answered.
                Logger.Trace("Response from {0}: `{1}`", response.RequestMessage.RequestUri, responseContentString);
            }
        }

        #endregion
    }
}
