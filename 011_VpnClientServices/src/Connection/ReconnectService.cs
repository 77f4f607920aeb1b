/*
 * Reconnects the VPN by disconnecting and then connecting again to the virtual location service's
 * current location, both with the Reconnect reason. CanReconnect reports true only while the state
 * is Connected.
 */
using System.Threading.Tasks;
using Foundation.Vpn;
using NLog;
using Vpn.Client.Services.VirtualLocation;

namespace Vpn.Client.Services.Connection
{
    internal sealed class ReconnectService : IReconnectService
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        private readonly IConnectionService connectionService;
        private readonly IConnectionStateInfo connectionStateInfo;
        private readonly IVirtualLocationService virtualLocationService;

        public ReconnectService(IConnectionService connectionService,
            IConnectionStateInfo connectionStateInfo,
            IVirtualLocationService virtualLocationService)
        {
            this.connectionService = connectionService;
            this.connectionStateInfo = connectionStateInfo;
            this.virtualLocationService = virtualLocationService;
        }

        public bool CanReconnect => connectionStateInfo.State == ConnectionState.Connected;

        public async Task ReconnectAsync()
        {
            var hasDisconnected =
                await connectionService.DisconnectAsync(VpnConnectionReason.Reconnect).ConfigureAwait(false);
            // A false result from DisconnectAsync is only logged; the method does not stop there.
            if (!hasDisconnected)
            {
                Logger.Error(
                    $"{nameof(ReconnectAsync)}: Trying to reconnect without pre-judgement if we are disconnected");
            }

            // The connect runs whether or not the disconnect succeeded, using the location read at
            // this moment.
            await connectionService
                .ConnectAsync(virtualLocationService.CurrentLocation, VpnConnectionReason.Reconnect)
                .ConfigureAwait(false);
        }
    }
}
