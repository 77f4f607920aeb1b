/*
 * Exposes the current VpnLocation along with a change event typed to deliver a location.
 */
using Foundation.Common;
using Foundation.Vpn;

namespace Vpn.Client.Services.Location
{
    public interface ICurrentLocationService
    {
        event ValueEventHandler<VpnLocation> CurrentLocationChanged;

        VpnLocation CurrentLocation { get; }
    }
}
