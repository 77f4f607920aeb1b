/*
 * Supplies UserTrafficStatistics arrays both on demand and through a change event carrying the new
 * array.
 */
using Foundation.Common;
using Foundation.Common.Rpc;

namespace Vpn.Client.Services.UserTraffic
{
    public interface IUserTrafficUpdateSevice
    {
        event ValueEventHandler<UserTrafficStatistics[]> TrafficStatisticsChanged;

        UserTrafficStatistics[] GetTrafficStatistics();
    }
}
