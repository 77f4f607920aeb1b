/*
 * Keeps an access and refresh token pair in application settings and hands out a usable access
 * token. GetSessionTokens reads the pair, checking quirk overrides first and settings second, and
 * falls back to one shared invalid pair when either token is missing. GetJWTToken refreshes
 * through the auth API only when the access token's valid-to time has passed. ForceRefreshJWTToken
 * refreshes unconditionally. Each refresh, and each externally supplied session, is written back
 * through SaveSessionTokens, so the next read sees it.
 */
using Foundation.AuraPlatform;
using Foundation.AuraPlatform.Auth;
using System;
using System.Threading.Tasks;
using Vpn.Client.Services.ApplicationSettings;
using Foundation.Auth;
using static Foundation.Annotations.Check;
using Foundation.Common.Debugging;

namespace Vpn.Client.Services.Api
{
	public class JWTAuthService : IJWTAuthService
	{
		static JWTAuthService()
		{
			SessionTokens = new SessionTokens(AuthToken.Invalid, AuthToken.Invalid);
		}

		/// <summary>
		/// A single static instance, shared by every JWTAuthService, holding invalid tokens.
		/// GetSessionTokens returns this exact object when nothing usable is stored.
		/// </summary>
		private static readonly SessionTokens SessionTokens;
 

		private readonly IAuthApi _authApi;
		private readonly IAuthTokenDetailsProvider _authTokenDetailsProvider;
		private readonly IApplicationSettingsService _settingsService;

		public JWTAuthService(IAuthApi authApi, IAuthTokenDetailsProvider authTokenDetailsProvider, IApplicationSettingsService settingsService)
		{
			_authApi = NotNull(authApi, nameof(authApi));
			_authTokenDetailsProvider = NotNull(authTokenDetailsProvider, nameof(authTokenDetailsProvider));
			_settingsService = NotNull(settingsService, nameof(settingsService));
		}

		private IAuthApi AuthApi => _authApi;

		private IAuthTokenDetailsProvider AuthTokenDetailsProvider => _authTokenDetailsProvider;

		private IApplicationSettingsService SettingsService => _settingsService;

		public async Task<bool> IsJwtInitialized()
		{
			var tokens = GetSessionTokens();
			// The comparison detects the fallback pair returned by GetSessionTokens. In that case
			// the result is false and, through short-circuiting, the refresh token's expiry is
			// never queried. Otherwise the refresh token must still be valid against local time.
			return tokens != JWTAuthService.SessionTokens
				&& await AuthTokenDetailsProvider.GetValidToAsync(tokens.RefreshToken).ConfigureAwait(continueOnCapturedContext: false) > DateTime.Now;
		}

		public async Task<IAuthToken> GetJWTToken()
		{
			var tokens = GetSessionTokens();
			var tokenDetails = await AuthTokenDetailsProvider.GetValidToAsync(tokens.AccessToken).ConfigureAwait(continueOnCapturedContext: false);
			// A valid-to time equal to now already counts as expired. In the fallback case this
			// sends the invalid refresh token to the API.
			if (tokenDetails <= DateTime.Now)
			{
				// Both tokens are replaced by the API's response and saved before returning, so
				// later calls reuse the new pair instead of refreshing again.
				var freshToken = await AuthApi.RefreshTokensAsync(tokens.RefreshToken).ConfigureAwait(continueOnCapturedContext: false);
				tokens = freshToken;
				SaveSessionTokens(tokens);
			}
			return tokens.AccessToken;
		}

		public async Task<IAuthToken> ForceRefreshJWTToken()
		{
			var tokens = GetSessionTokens();
			var freshToken = await AuthApi.RefreshTokensAsync(tokens.RefreshToken).ConfigureAwait(continueOnCapturedContext: false);
			tokens = freshToken;
			SaveSessionTokens(tokens);
			return tokens.AccessToken;
		}

		public void StoreExternalSession(string accessToken, string refreshToken)
		{
			// The raw strings are wrapped as tokens and persisted as they are; no expiry is
			// checked here.
			var tokens = new SessionTokens(new AuraAuthToken(accessToken), new AuraAuthToken(refreshToken));
			SaveSessionTokens(tokens);
		}

		#region session persistance

		private SessionTokens GetSessionTokens()
		{
			// A non-null quirk value stored under the same key as the settings entry takes
			// precedence over the stored setting. If either resulting string is null or empty, the
			// invalid fallback pair is returned instead.
			var jwt = Quirks.Instance.Get<string>("871E3510-E913-43B0-8547-188220C040FA").Value ?? SettingsService.JwtToken.Value;
			var jwts = Quirks.Instance.Get<string>("642B6A9A-570C-444B-9D6F-851ACA03F62F").Value ?? SettingsService.JwtRefreshToken.Value;
			if (!string.IsNullOrEmpty(jwt) && !string.IsNullOrEmpty(jwts))
			{
				return new SessionTokens(new AuraAuthToken(jwt), new AuraAuthToken(jwts));
			}

			return SessionTokens;
		}

		private void SaveSessionTokens(SessionTokens tokens)
		{
			// Each token is stored as its ToString text, which GetSessionTokens later wraps back
			// into an AuraAuthToken.
			SettingsService.JwtToken.Value = tokens.AccessToken.ToString();
			SettingsService.JwtRefreshToken.Value = tokens.RefreshToken.ToString();
		}
		#endregion
    }
}
