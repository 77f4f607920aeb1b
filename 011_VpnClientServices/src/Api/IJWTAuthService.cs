/*
 * Gets, force-refreshes and externally seeds JWT tokens; token reads are asynchronous, while
 * storing an access and refresh token pair is synchronous.
 */
using System.Threading.Tasks;
using Foundation.Auth;

namespace Vpn.Client.Services.Api
{
    public interface IJWTAuthService
    {
        Task<bool> IsJwtInitialized();

        Task<IAuthToken> GetJWTToken();

        Task<IAuthToken> ForceRefreshJWTToken();

        void StoreExternalSession(string accessToken, string refreshToken);
    }
}
