/*
 * Holds constants and helpers for a Google OAuth sign-in that uses a loopback redirect with PKCE.
 * These include format strings for the authorization URL and token request, random base64url
 * values, and SHA-256 hashing for the verifier and challenge. Other helpers pick a free local port
 * for the redirect, validate the redirected request's query string, and convert strings to and
 * from UTF-8 base64.
 */
using System;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;

using Convert = System.Convert;


namespace Vpn.Client.Services.GoogleSignIn {
    
    internal static class GoogleSignInServiceHelper {
        
        public const string AuthorizationEndpoint = "https://accounts.google.com/o/oauth2/auth";
        
        public const string UriString = "https://www.googleapis.com/oauth2/v4/token";
        
        /// <summary>
        /// Page sent back to the browser after the redirect. Its meta refresh navigates elsewhere
        /// after 10 seconds.
        /// </summary>
        public const string ResponseHtml = 
            @"<html><head><meta http-equiv='refresh' content='10;url=https://google.com'></head><body>Please return to the app.</body></html>";
        
        /// <summary>
        /// Placeholders are {0} authorization code, {1} redirect URI, {2} client id, {3} code
        /// verifier and {4} client secret.
        /// </summary>
        public const string TokeRequestFormat = 
            "code={0}&redirect_uri={1}&client_id={2}&code_verifier={3}&client_secret={4}&scope=email profile&grant_type=authorization_code";
        
        public const string TokenMethod = "POST";
        
        public const string TokenContentType = "application/x-www-form-urlencoded";
        
        public const string TokenAccept = "Accept=text/html,application/xhtml+xml,application/xml;q=0.9,*/*;q=0.8";
        
        public const string ChallengeMethod = "S256";
        
        /// <summary>
        /// Placeholders are {0} endpoint, {1} redirect URI, {2} client id, {3} state, {4} code
        /// challenge and {5} challenge method.
        /// </summary>
        public const string AuthorizationRequestFormat = 
            "{0}?response_type=code&scope=email profile%20profile&redirect_uri={1}&client_id={2}&state={3}&code_challenge={4}&code_challenge_method={5}";
        
        public const string IdTokenValue = "id_token";
        
        /// <summary>
        /// Filled with a host and a port to form the loopback redirect address.
        /// </summary>
        public const string RedirectURIFormat = "http://{0}:{1}/";
        
        /// <summary>
        /// Maps standard base64 to the URL-safe alphabet and strips padding. For example, bytes FB
        /// FF encode as "+/8=", which becomes "-_8".
        /// </summary>
        public static string Base64urlencodeNoPadding(byte[] buffer) =>
            Convert.ToBase64String(buffer).Replace("+", "-").Replace("/", "_")
                .Replace("=", string.Empty);
        
        public static int GetRandomUnusedPort() {
            // Binding port 0 makes the OS choose a free port. The listener is stopped at once, and
            // only the port number is returned.
            var tcpListener = new TcpListener(IPAddress.Loopback, 0);
            tcpListener.Start();
            var port = ((IPEndPoint)tcpListener.LocalEndpoint).Port;
            tcpListener.Stop();
            return port;
        }
        
        /// <summary>
        /// Length counts random bytes, not characters. For example, 32 bytes give 44 base64
        /// characters, and 43 once the trailing '=' is removed.
        /// </summary>
        public static string RandomDataBase64url(int length) {
            using (var randomNumberGenerator = new RNGCryptoServiceProvider()) {
                var bytes = new byte[length];
                randomNumberGenerator.GetBytes(bytes);
                return Base64urlencodeNoPadding(bytes);
            }
        }
        
        public static byte[] Sha256(string inputStirng) {
            // ASCII encoding turns any non-ASCII character into '?', so only ASCII input hashes
            // faithfully.
            var bytes = Encoding.ASCII.GetBytes(inputStirng);
            using (var hash = new SHA256Managed()) {
                return hash.ComputeHash(bytes);
            }
        }
        
        public static string GetDecodedString(this string inputString) {
            var data = Convert.FromBase64String(inputString);
            return Encoding.UTF8.GetString(data);
        }
        
        public static string GetEncodedString(this string inputString) =>
            Convert.ToBase64String(Encoding.UTF8.GetBytes(inputString));
        
        public static string GetProtectString(this string inputString) =>
            Foundation.Common.Security.ObjectProtector.ProtectString(inputString);
        
        public static bool ValidateContext(this HttpListenerContext context, Action<string> logger) {
            const string ERROR = nameof(ERROR);
            const string CODE = nameof(CODE);
            const string STATE = nameof(STATE);
            // An error parameter rejects the request first. Otherwise both code and state must be
            // present, and the logger receives the reason for any rejection.
            if (context.Request.QueryString.Get(ERROR) != null) {
                logger(string.Format(CultureInfo.InvariantCulture, "Received request with error: {0}", context.Request.QueryString.Get(ERROR)));
                return false;
            }
            if (context.Request.QueryString.Get(CODE) == null || context.Request.QueryString.Get(STATE) == null) {
                logger("Malformed authorization response. " + context.Request.QueryString);
                return false;
            }
            return true;
        }
    }
}
