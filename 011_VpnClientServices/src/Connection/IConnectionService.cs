/*
 * Connects to a VpnLocation or disconnects, with each call tagged by a Reason; only disconnecting
 * yields a boolean result.
 */
using Foundation.Common;
using Foundation.Vpn;
using System.Threading.Tasks;

namespace Vpn.Client.Services.Connection
{
    public interface IConnectionService
    {
        Task ConnectAsync(VpnLocation location, Reason reason);

        Task<bool> DisconnectAsync(Reason reason);
    }
}
