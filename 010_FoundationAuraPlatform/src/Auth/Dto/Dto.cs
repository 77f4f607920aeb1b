/*
 * Defines the request and response shapes for sign-in, token refresh, sign-out, token verification
 * and error reporting, each as an immutable record serialized through DataContract under
 * snake_case member names. Requests carry either credentials or a single token, and responses
 * return an access and refresh token pair. Only the session record and the error record mark their
 * members IsRequired.
 */
namespace Foundation.AuraPlatform.Auth.Dto {
    /// <summary>
    /// Both members are IsRequired, so a payload missing either token key fails deserialization
    /// instead of producing a record with a null token.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute]
    internal sealed record ContinueSignInResponseSession : System.IEquatable<ContinueSignInResponseSession> {
        public ContinueSignInResponseSession(string accessToken, string refreshToken) {
            AccessToken = accessToken;
            RefreshToken = refreshToken;
        }
        [System.Runtime.Serialization.DataMemberAttribute(Name="access_token", IsRequired=true)]
        public string AccessToken { get; init; }
        [System.Runtime.Serialization.DataMemberAttribute(Name="refresh_token", IsRequired=true)]
        public string RefreshToken { get; init; }
    }
    
    /// <summary>
    /// Unlike the other records here, this one is not sealed, so other records may derive from it.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute]
    internal record ErrorResponse : System.IEquatable<ErrorResponse> {
        [System.Runtime.Serialization.DataMemberAttribute(Name="message", IsRequired=true)]
        public string Message { get; init; }
        /// <summary>
        /// Building the record in code leaves Message as an empty string rather than null.
        /// </summary>
        public ErrorResponse() {
            Message = string.Empty;
        }
    }
    
    [System.Runtime.Serialization.DataContractAttribute]
    internal sealed record RefreshTokenRequest : System.IEquatable<RefreshTokenRequest> {
        public RefreshTokenRequest(string refreshToken) {
            RefreshToken = refreshToken;
        }
        /// <summary>
        /// This member has no IsRequired flag, so a missing key is accepted.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name="refresh_token")]
        public string RefreshToken { get; init; }
    }
    
    /// <summary>
    /// Has the same members and names as SignInResponse, but record equality also compares the
    /// runtime type, so the two are never equal even when both tokens match.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute]
    internal sealed record RefreshTokenResponse : System.IEquatable<RefreshTokenResponse> {
        public RefreshTokenResponse(string accessToken, string refreshToken) {
            AccessToken = accessToken;
            RefreshToken = refreshToken;
        }
        [System.Runtime.Serialization.DataMemberAttribute(Name="access_token")]
        public string AccessToken { get; init; }
        [System.Runtime.Serialization.DataMemberAttribute(Name="refresh_token")]
        public string RefreshToken { get; init; }
    }
    
    [System.Runtime.Serialization.DataContractAttribute]
    internal sealed record SignInRequest : System.IEquatable<SignInRequest> {
        /// <summary>
        /// The alias and password go out as plain string members, so any hashing or encoding has to
        /// happen before construction.
        /// </summary>
        public SignInRequest(string alias, string password) {
            Alias = alias;
            Password = password;
        }
        [System.Runtime.Serialization.DataMemberAttribute(Name="alias")]
        public string Alias { get; init; }
        [System.Runtime.Serialization.DataMemberAttribute(Name="password")]
        public string Password { get; init; }
    }
    
    [System.Runtime.Serialization.DataContractAttribute]
    internal sealed record SignInResponse : System.IEquatable<SignInResponse> {
        public SignInResponse(string accessToken, string refreshToken) {
            AccessToken = accessToken;
            RefreshToken = refreshToken;
        }
        [System.Runtime.Serialization.DataMemberAttribute(Name="access_token")]
        public string AccessToken { get; init; }
        [System.Runtime.Serialization.DataMemberAttribute(Name="refresh_token")]
        public string RefreshToken { get; init; }
    }
    
    [System.Runtime.Serialization.DataContractAttribute]
    internal sealed record SignOutRequest : System.IEquatable<SignOutRequest> {
        public SignOutRequest(string refreshToken) {
            RefreshToken = refreshToken;
        }
        [System.Runtime.Serialization.DataMemberAttribute(Name="refresh_token")]
        public string RefreshToken { get; init; }
    }
    
    [System.Runtime.Serialization.DataContractAttribute]
    internal sealed record VerifyTokenRequest : System.IEquatable<VerifyTokenRequest> {
        /// <summary>
        /// Sends only the access token, with no refresh token.
        /// </summary>
        public VerifyTokenRequest(string accessToken) {
            AccessToken = accessToken;
        }
        [System.Runtime.Serialization.DataMemberAttribute(Name="access_token")]
        public string AccessToken { get; init; }
    }
}
