/*
 * Narrows the generic token interface to the Aura token type. It rejects null and throws
 * NotSupportedException for any other implementation.
 */
using System;

using Foundation.Annotations;
using Foundation.Auth;

namespace Foundation.AuraPlatform.Auth;

public static class AuthTokenExtensions {
	public static AuraAuthToken ToAuthToken(this IAuthToken token) {
		Check.NotNull(token, nameof(token));

		if (token is not AuraAuthToken e) {
			throw new NotSupportedException($"This authentication API implementation cannot be used with auth. tokens of type '{token.GetType()}'.");
		}

		return e;
	}
}
