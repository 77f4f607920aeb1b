/*
 * Holds an identity URL that can only be changed through SetIdentityUrl, and a freely settable
 * state that starts at Activate.
 */
using DaldaTro.Interfaces.Services;

namespace DaldaTro.ViewModels.Service
{

    public class IdentityService : IIdentityService
    {
        public void SetIdentityUrl(string url)
        {
            IdentityUrl = url;
        }

        public string IdentityUrl { get; private set; } = string.Empty;
        public IdentityState State { get; set; } = IdentityState.Activate;
    }
}
