/*
 * Tracks an app start, described by a single reason string.
 */
namespace Vpn.Client.Services.Tracking
{
    public interface IAppStartTrackingService
    {
        void TrackAppStart(string reason);
    }
}
