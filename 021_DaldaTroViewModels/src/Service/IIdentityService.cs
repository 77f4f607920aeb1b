/*
 * Exposes an identity URL, set through SetIdentityUrl, and a state that is either Open or
 * Activate.
 */
namespace DaldaTro.ViewModels.Service
{
    public interface IIdentityService
    {
        string IdentityUrl { get; }
        IdentityState State { get; set; }
        void SetIdentityUrl(string url);
    }

    public enum IdentityState
    {
        Open,
        Activate
    }
}
