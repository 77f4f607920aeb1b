using System.Threading.Tasks;

namespace Foundation.AuraPlatform.Auth {
    /// <summary>
    /// Contract for an authentication service API key provider.
    /// </summary>
    public interface IAuthApiKeyProvider {
        /// <summary>
        /// Gets the authentication service API key.
        /// </summary>
        Task<string> ApiKey { get; }
    }
}
