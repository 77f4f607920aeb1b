/*
 * Carries three token strings, each set to an empty string by the constructor, so a fresh instance
 * has no null token.
 */
namespace DaldaTro.Interfaces.Services
{
    public class EliteTokens
    {
        public string EliteToken { get; set; }
        public string JWT { get; set; }
        public string JWTRefresh { get; set; }

        public EliteTokens()
        {
            EliteToken = "";
            JWT = "";
            JWTRefresh = "";
        }
    }
}
