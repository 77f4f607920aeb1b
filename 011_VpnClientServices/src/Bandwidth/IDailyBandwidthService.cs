/*
 * Pairs daily consumed traffic and the traffic limit, each a long property with its own change
 * event.
 */
using Foundation.Common;

namespace Vpn.Client.Services.Bandwidth
{
    public interface IDailyBandwidthService
    {
        event ValueEventHandler<long> ConsumedChanged;

        long Consumed { get; }

        event ValueEventHandler<long> TrafficLimitChanged;

        long TrafficLimit { get; }
    }
}
