// Stands in for the maker's Foundation.Auth library (token and session types of the auth API),
// which is not available. Members as the project's parts call them.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Foundation.Auth
{
    /// <summary>An authentication token as an auth API implementation hands it out.</summary>
    public interface IAuthToken
    {
    }

    /// <summary>Tokens that belong to no auth API implementation.</summary>
    public sealed class AuthToken : IAuthToken
    {
        /// <summary>The token that stands for "no token".</summary>
        public static readonly IAuthToken Invalid = new AuthToken();

        private AuthToken()
        {
        }

        public override string ToString() => string.Empty;
    }

    /// <summary>An access token with the refresh token of the same session.</summary>
    public sealed class SessionTokens
    {
        public SessionTokens(IAuthToken accessToken, IAuthToken refreshToken)
        {
            AccessToken = accessToken ?? throw new ArgumentNullException(nameof(accessToken));
            RefreshToken = refreshToken ?? throw new ArgumentNullException(nameof(refreshToken));
        }

        public IAuthToken AccessToken { get; }

        public IAuthToken RefreshToken { get; }
    }

    /// <summary>An authentication service API.</summary>
    public interface IAuthApi : IDisposable
    {
        Task<SessionTokens> SignInAsync(string userAlias, string password);

        Task SignOutAsync(IAuthToken refreshToken);

        Task<SessionTokens> RefreshTokensAsync(IAuthToken refreshToken);
    }

    /// <summary>Reads the details that a token carries.</summary>
    public interface IAuthTokenDetailsProvider
    {
        Task<string> GetUserIdAsync(IAuthToken token);

        Task<string> GetUserAliasAsync(IAuthToken token);

        Task<DateTime> GetValidToAsync(IAuthToken token);

        Task<IEnumerable<string>> GetEntitlementsKeysAsync(IAuthToken token);

        Task<TValue> GetEntitlementValue<TValue>(IAuthToken token, string key);
    }

    /// <summary>The auth API failed or answered with something unusable.</summary>
    public class AuthApiException : Exception
    {
        public AuthApiException(string message) : base(message)
        {
        }

        public AuthApiException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>The request could not reach the auth API.</summary>
    public class AuthApiRequestException : AuthApiException
    {
        public AuthApiRequestException(string message) : base(message)
        {
        }

        public AuthApiRequestException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>The session's tokens were rejected: the session has ended.</summary>
    public class SessionTokensException : AuthApiException
    {
        public SessionTokensException(string message) : base(message)
        {
        }
    }

    /// <summary>The user alias or the password was rejected.</summary>
    public class InvalidCredentialsException : AuthApiException
    {
        public InvalidCredentialsException(string message) : base(message)
        {
        }
    }
}
