/*
 * Reads user and entitlement details from an Aura JWT access token, parsing the raw token string
 * again on every call. Each async interface member first converts the token with ToAuthToken,
 * which rejects any other token type. It then wraps a synchronous private helper in an
 * already-completed task. Entitlements live in a JSON-valued scopes claim, whose top-level
 * property names are the keys and whose property values are the entitlement values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Foundation.Auth;

using Microsoft.IdentityModel.JsonWebTokens;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Foundation.AuraPlatform.Auth;

internal sealed class AuthTokenDetailsProvider : IAuthTokenDetailsProvider {
	/// <inheritdoc />
	public Task<string> GetUserIdAsync(IAuthToken token) => Task.FromResult(GetUserId(token.ToAuthToken()));

	/// <inheritdoc />
	public Task<string> GetUserAliasAsync(IAuthToken token) => Task.FromResult(GetUserAlias(token.ToAuthToken()));

	/// <inheritdoc />
	public Task<DateTime> GetValidToAsync(IAuthToken token) => Task.FromResult(GetValidTo(token.ToAuthToken()));

	/// <inheritdoc />
	public Task<IEnumerable<string>> GetEntitlementsKeysAsync(IAuthToken token) => Task.FromResult(GetEntitlementsKeys(token.ToAuthToken()));

	/// <inheritdoc />
	public Task<TValue?> GetEntitlementValue<TValue>(IAuthToken token, string key) => Task.FromResult(GetEntitlementValue<TValue>(token.ToAuthToken(), key));

	private static string GetUserId(AuraAuthToken e) => new JsonWebToken(e.Value).Subject;

	/// <summary>
	/// First throws if the token carries no Aud claim. When several are present, the first one
	/// supplies the alias.
	/// </summary>
	private static string GetUserAlias(AuraAuthToken e) => new JsonWebToken(e.Value).Claims.First(x => string.Equals(x.Type, AuraJwtRegisteredClaimNames.Aud, StringComparison.Ordinal)).Value;

	private static DateTime GetValidTo(AuraAuthToken e) => new JsonWebToken(e.Value).ValidTo;

	private static IEnumerable<string> GetEntitlementsKeys(AuraAuthToken e) {
		var secretsClaim = new JsonWebToken(e.Value).Claims.FirstOrDefault(x => string.Equals(x.Type, AuraJwtRegisteredClaimNames.Scopes, StringComparison.Ordinal));
		// A missing claim makes the null-conditional comparison false, so both a missing claim and
		// a non-JSON claim fall through to the empty result. ToArray forces the parse inside the
		// try, so malformed JSON is swallowed here and also yields empty.
		if (secretsClaim?.ValueType == AuraClaimValueTypes.Json) {
			try {
				return JObject.Parse(secretsClaim.Value).Properties().Select(x => x.Name).ToArray();
			} catch (JsonException) {}
		}

		return Enumerable.Empty<string>();
	}

	private static TValue? GetEntitlementValue<TValue>(AuraAuthToken e, string key) {
		var secretsClaim = new JsonWebToken(e.Value).Claims.FirstOrDefault(x => string.Equals(x.Type, AuraJwtRegisteredClaimNames.Scopes, StringComparison.Ordinal));
		if (secretsClaim?.ValueType == AuraClaimValueTypes.Json) {
			try {
				// Keys match ordinally and case-sensitively. A missing key, a null property value
				// or malformed claim JSON all end in default(TValue).
				var property = JObject.Parse(secretsClaim.Value).Properties().FirstOrDefault(x => string.Equals(key, x.Name, StringComparison.Ordinal));
				if (property?.Value is not null) {
					return property.Value.ToObject<TValue>();
				}
			} catch (JsonException) {}
		}

		return default;
	}
}
