/*
 * Exposes the current BandwidthLimitState along with a change event typed to deliver that state.
 */
using Foundation.Common;

namespace Vpn.Client.Services.Bandwidth
{
    public interface IBandwidthService
    {
        event ValueEventHandler<BandwidthLimitState> BandwidthLimitStateChanged;

        BandwidthLimitState BandwidthLimitState { get; }
    }
}
