/*
 * Reconnects the VPN during service synchronization when the connection was last reported as
 * Connected and the current state no longer matches. Initialize subscribes to StateChanged, and
 * each event records its value in previousState. SynchronizeAsync compares that recorded value
 * with the live state and, when needed, connects to the current location with the Reconnect
 * reason. Dispose removes the subscription, so Initialize must run first or previousState never
 * changes.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Foundation.Annotations;
using Foundation.Common;
using Foundation.Rpc.Client;
using Foundation.Vpn;
using Vpn.Client.Sdk;
using Vpn.Client.Sdk.Synchronization;
using Vpn.Client.Infrastructure.Initialization;
using Vpn.Client.Services.Location;

namespace Vpn.Client.Services.Connection
{
    internal sealed class ConnectionStateSynchronizationAction : IServiceSynchronizationAction,
        IInitializable,
        IDisposable
    {
        private readonly IConnectionService connectionService;
        private readonly IConnectionStateInfo connectionStateInfo;
        private readonly ICurrentLocationService currentLocationService;

        /// <summary>
        /// Holds the value from the most recent StateChanged event, or the enum default until an
        /// event arrives.
        /// </summary>
        private ConnectionState previousState;

        public ConnectionStateSynchronizationAction(IConnectionService connectionService,
            IConnectionStateInfo connectionStateInfo,
            ICurrentLocationService currentLocationService)
        {
            Check.NotNull(connectionService, nameof(connectionService));
            Check.NotNull(connectionStateInfo, nameof(connectionStateInfo));
            Check.NotNull(currentLocationService, nameof(currentLocationService));

            this.connectionService = connectionService;
            this.connectionStateInfo = connectionStateInfo;
            this.currentLocationService = currentLocationService;
        }

        public void Initialize()
        {
            connectionStateInfo.StateChanged += HandleStateChanged;
        }

        public void Dispose()
        {
            connectionStateInfo.StateChanged -= HandleStateChanged;
        }

        public async Task<bool> SynchronizeAsync(CancellationToken cancellationToken)
        {
            // A cancelled token throws here before any state is read, rather than returning a
            // result.
            cancellationToken.ThrowIfCancellationRequested();

            // A reconnect happens only when the last event said Connected and the live state now
            // differs. For example, a recorded Connected with a live Disconnected falls through,
            // while a recorded Disconnected returns true at once.
            if (connectionStateInfo.State == previousState || previousState != ConnectionState.Connected)
            {
                return true;
            }

            // Only a ServiceCommunicationException becomes a false result; other exceptions from
            // ConnectAsync propagate.
            try
            {
                await connectionService
                    .ConnectAsync(currentLocationService.CurrentLocation, VpnConnectionReason.Reconnect)
                    .ConfigureAwait(false);
            }
            catch (ServiceCommunicationException)
            {
                return false;
            }

            return true;
        }

        private void HandleStateChanged(object sender, ValueEventArgs<ConnectionState> e)
        {
            previousState = e.Value;
        }
    }
}
