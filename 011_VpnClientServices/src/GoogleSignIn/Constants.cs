namespace Vpn.Client.Services.GoogleSignIn
{
    internal static class Constants
    {
        /// <summary>The member of Google's token response that holds the ID token.</summary>
        public const string IdTokenKey = "id_token";
    }
}
