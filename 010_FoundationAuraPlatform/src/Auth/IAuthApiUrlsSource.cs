using System;
using System.Threading.Tasks;

namespace Foundation.AuraPlatform.Auth {
    /// <summary>
    /// Authentication service API URLs constructor.
    /// </summary>
    public interface IAuthApiUrlsSource {
        /// <summary>
        /// Gets the sign-in URL.
        /// </summary>
        Task<Uri> GetSignInUrlAsync();

        /// <summary>
        /// Gets the begin sign-in URL.
        /// </summary>
        Task<Uri> GetBeginSignInUrlAsync();

        /// <summary>
        /// Gets the continue sign-in URL.
        /// </summary>
        Task<Uri> GetContinueSignInUrlAsync();

        /// <summary>
        /// Gets the sign-out URL.
        /// </summary>
        Task<Uri> GetSignOutUrlAsync();

        /// <summary>
        /// Gets the refresh tokens URL.
        /// </summary>
        Task<Uri> GetRefreshTokensUrlAsync();
    }
}
