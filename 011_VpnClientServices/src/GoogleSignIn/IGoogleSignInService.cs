/*
 * Runs Google sign-in handling asynchronously and returns a boolean result.
 */
using System.Threading.Tasks;

namespace Vpn.Client.Services.GoogleSignIn
{
    public interface IGoogleSignInService
    {
        Task<bool> HandleGoogleSignIn();
    }
}
