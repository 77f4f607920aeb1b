namespace DaldaTro.Models.AVModels
{
    /// <summary>
    /// The stored account refresh token; empty or null when no user has signed in.
    /// </summary>
    public class AuthRefreshToken
    {
        public string RefreshToken { get; set; }
    }
}
