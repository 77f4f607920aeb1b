/*
 * Signs a user in with alias and password in one POST. It resolves the endpoint URL and API key,
 * sends the credentials as JSON, and maps transport failures and error statuses to auth
 * exceptions. On success it wraps the returned access and refresh strings as Aura tokens. The HTTP
 * client, logger, key provider and URL source all come from the AuthApi base.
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

namespace Foundation.AuraPlatform.Auth;

internal sealed class SimpleFlowAuthApi : AuthApi {
	/// <inheritdoc cref="AuthApi.AuthApi" />
	public SimpleFlowAuthApi(IHttpMessageHandlerFactory httpMessageHandlerFactory, IAuthApiKeyProvider apiKeyProvider, IAuthApiUrlsSource urlsSource) : base(httpMessageHandlerFactory, apiKeyProvider, urlsSource) {}

	/// <inheritdoc />
	public override async Task<SessionTokens> SignInAsync(string userAlias, string password) {
		Check.NotEmpty(userAlias, nameof(userAlias));
		Check.NotEmpty(password, nameof(password));

		Logger.Trace(CultureInfo.InvariantCulture, "Signing in with password using the simple flow...");

		var endpointUrl = await UrlsSource.GetSignInUrlAsync().ConfigureAwait(false);

		// ApiKey is a task-valued property, awaited on each sign-in.
		var authApiKey = await ApiKeyProvider.ApiKey.ConfigureAwait(false);

		var requestBody = new SignInRequest(userAlias, password);
		using var httpRequest = new HttpRequestMessageBuilder(HttpMethod.Post, endpointUrl)
			.WithAuthorizationHeader(HttpApiKeyAuthTokenType, authApiKey)
			.WithJsonContent(requestBody)
			.Build();

		// Declared outside the try so it stays in scope after the catches. Every catch rethrows,
		// so past this block it is always assigned.
		HttpResponseMessage? httpResponse = null;
		try {
			httpResponse = await HttpClient.SendAsync(httpRequest).ConfigureAwait(false);
		} catch (SerializationException e) {
			throw new AuthApiException($"Unexpected response from API: {e.GetBaseException().Message}", e);
		} catch (HttpRequestException e) {
			throw new AuthApiRequestException(e.GetBaseException().Message, e);
		} catch (OperationCanceledException e) {
			throw new AuthApiRequestException("Auth. API call has been cancelled.", e);
		}

		await TraceResponse(httpResponse).ConfigureAwait(false);

		if (!httpResponse.IsSuccessStatusCode) {
			var error = await ExtractResponseContentAsync<ErrorResponse>(httpResponse).ConfigureAwait(false);
			// Falls back to the HTTP reason phrase when the error body yields no object or no
			// message.
			var message = error?.Message ?? httpResponse.ReasonPhrase;
			// Only 401 counts as bad credentials. Any other failure, for example 500, becomes
			// "Auth. API has failed with the code 500: …".
			throw httpResponse.StatusCode == HttpStatusCode.Unauthorized
				? new InvalidCredentialsException(message)
				: new AuthApiException($"Auth. API has failed with the code {(int) httpResponse.StatusCode}: {message}");
		}

		var signInResponse = await ExtractResponseContentAsync<SignInResponse>(httpResponse).ConfigureAwait(false);
		// A success status whose body extracts to null is still treated as an API failure.
		if (signInResponse is null) {
			throw new AuthApiException("Provided response from API is invalid.");
		}

		var accessToken = new AuraAuthToken(signInResponse.AccessToken);
		var refreshToken = new AuraAuthToken(signInResponse.RefreshToken);
		return new SessionTokens(accessToken, refreshToken);
	}
}
