/*
 * Drives the connection services through ClientServices and checks both the state the client
 * reports and the state VpnServiceStandIn holds. The tests cover a full connect and disconnect
 * with the order of its events, cancelling a manual connect from a ManualConnecting handler, and
 * reconnecting. They also cover connect-on-app-start waiting for synchronization, the free daily
 * traffic limit, and the service stopping under a live connection. Each test builds and disposes
 * its own container, so no state carries between them.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Foundation.Rpc.Client;
using Foundation.Vpn;
using Vpn.Client.Rpc;
using Vpn.Client.Services.ConnectOnAppLaunch;
using Vpn.Client.Services.Connection;
using Vpn.Client.Services.Location;
using Vpn.Client.Services.VirtualLocation;
using Vpn.Common.Rpc;
using Xunit;
using ConnectionState = Vpn.Client.Services.Connection.ConnectionState;

namespace Vpn.Client.Services.Tests
{
    public sealed class ConnectionTests
    {
        [Fact]
        public async Task ConnectThenDisconnect_ChangesTheStateTheClientSees_AndRaisesItsEvents()
        {
            using var services = new ClientServices();
            var connection = services.Resolve<IConnectionService>();
            var stateInfo = services.Resolve<IConnectionStateInfo>();
            var currentLocation = services.Resolve<ICurrentLocationService>();
            var states = new List<ConnectionState>();
            // Records every StateChanged value in order, so the last assert checks the whole
            // sequence across connect and disconnect, not just the end state.
            stateInfo.StateChanged += (_, e) => states.Add(e.Value);

            await connection.ConnectAsync(new VpnLocation("GB"), VpnConnectionReason.UI);

            Assert.Equal(ConnectionState.Connected, stateInfo.State);
            Assert.Equal("GB", currentLocation.CurrentLocation.Code);
            Assert.Equal("GB", stateInfo.LastConnectionInfo.LastConnectionLocation.Code);

            Assert.True(await connection.DisconnectAsync(VpnConnectionReason.UI));

            Assert.Equal(ConnectionState.Disconnected, stateInfo.State);
            // After disconnecting, the current location falls back to DE, the default
            // ClientServices uses when none is given.
            Assert.Equal("DE", currentLocation.CurrentLocation.Code);
            Assert.Equal("Connecting,Connected,Disconnecting,Disconnected", string.Join(",", states));
        }

        [Fact]
        public async Task ManualConnect_CanBeCancelledByAConnectingListener_WhileAReconnectIsNot()
        {
            using var services = new ClientServices();
            var connection = services.Resolve<IConnectionService>();
            var asked = 0;
            services.Resolve<IConnectionNotify>().ManualConnecting += (_, e) =>
            {
                asked++;
                // A completed task holding true cancels the connect, so the VPN service stays
                // Disconnected; the counter shows how often the handler was asked.
                e.SetCancelTask(Task.FromResult(true));
            };

            await connection.ConnectAsync(new VpnLocation("GB"), VpnConnectionReason.UI);
            Assert.Equal(1, asked);
            Assert.Equal(Common.Rpc.ConnectionState.Disconnected, services.Service.State);

            // A connect with the Reconnect reason does not raise ManualConnecting, so the count
            // stays at 1 and the service connects.
            await connection.ConnectAsync(new VpnLocation("GB"), VpnConnectionReason.Reconnect);
            Assert.Equal(1, asked);
            Assert.Equal(Common.Rpc.ConnectionState.Connected, services.Service.State);
        }

        [Fact]
        public async Task Reconnect_DisconnectsAndConnectsAgainToTheChosenLocation()
        {
            using var services = new ClientServices();
            var reconnect = services.Resolve<IReconnectService>();
            var locations = services.Resolve<IVirtualLocationService>();
            Assert.False(reconnect.CanReconnect);

            await services.Resolve<IConnectionService>().ConnectAsync(locations.CurrentLocation, VpnConnectionReason.UI);
            // The first attempt id is kept, so the reconnect can be shown to be a new attempt
            // rather than the old connection left standing.
            var firstAttempt = services.Resolve<IConnectionStateInfo>().LastConnectionInfo.LastConnectionAttemptId;
            Assert.True(reconnect.CanReconnect);

            await reconnect.ReconnectAsync();

            var info = services.Resolve<IConnectionStateInfo>().LastConnectionInfo;
            Assert.Equal(ConnectionState.Connected, services.Resolve<IConnectionStateInfo>().State);
            Assert.NotEqual(firstAttempt, info.LastConnectionAttemptId);
            Assert.Equal(locations.CurrentLocation.Code, info.LastConnectionLocation.Code);
        }

        [Fact]
        public async Task ChosenVirtualLocation_IsUsedByTheConnectOnAppStart_OnceTheServiceIsSynchronized()
        {
            using var services = new ClientServices();
            var locations = services.Resolve<IVirtualLocationService>();
            await locations.GetFreeLocationsAsync();
            locations.CurrentLocation = new VpnLocation("US");

            // Before synchronization the connect-on-start request does not reach the service,
            // which stays Disconnected until SynchronizeAsync runs the registered actions.
            await services.Resolve<IConnectOnAppStartService>().Connect();
            Assert.Equal(Common.Rpc.ConnectionState.Disconnected, services.Service.State);

            Assert.True(await services.Synchronization.SynchronizeAsync());

            // The connect follows synchronization on another thread, so the state is polled with
            // Eventually instead of read once.
            Assert.True(await ClientServices.Eventually(() => services.Service.State == Common.Rpc.ConnectionState.Connected));
            Assert.Equal("US", services.Resolve<IConnectionStateInfo>().LastConnectionInfo.LastConnectionLocation.Code);
        }

        [Fact]
        public async Task FreeUserOverTheDailyLimit_IsDisconnected_AndTheNextConnectFailsWithTrafficExceeded()
        {
            using var services = new ClientServices();
            var connection = services.Resolve<IConnectionService>();
            var stateInfo = services.Resolve<IConnectionStateInfo>();
            var failures = new List<ConnectionFailedState>();
            stateInfo.FailedToConnect += (_, e) => failures.Add(e.Value);
            await connection.ConnectAsync(new VpnLocation("US"), VpnConnectionReason.UI);

            // Adding the whole free daily limit in one step is enough to drop the live connection;
            // the asserts read the state straight after, without waiting.
            services.Service.AddTraffic(VpnServiceStandIn.FreeDailyLimit, 0);

            Assert.Equal(ConnectionState.Disconnected, stateInfo.State);
            await connection.ConnectAsync(new VpnLocation("US"), VpnConnectionReason.UI);
            // Only the second connect adds a failure; the disconnect caused by the limit does not
            // raise FailedToConnect.
            Assert.Equal("TrafficExceed", string.Join(",", failures));
            Assert.Equal(ConnectionState.Disconnected, stateInfo.State);
        }

        [Fact]
        public async Task UnavailableService_ReadsAsDisconnected_AndDisconnectReportsFailure()
        {
            using var services = new ClientServices();
            var connection = services.Resolve<IConnectionService>();
            var stateInfo = services.Resolve<IConnectionStateInfo>();
            var drops = 0;
            services.Link.Drop += (_, __) => drops++;
            await connection.ConnectAsync(new VpnLocation("GB"), VpnConnectionReason.UI);

            // Stopping the service drops the link once; the client then reads Disconnected with
            // the shared empty last-connection info, disconnect reports false and a new connect
            // throws.
            services.Service.Stop();

            Assert.Equal(1, drops);
            Assert.Equal(ConnectionState.Disconnected, stateInfo.State);
            Assert.Same(Common.Rpc.Queries.LastConnectionInfo.Empty, stateInfo.LastConnectionInfo);
            Assert.False(await connection.DisconnectAsync(VpnConnectionReason.UI));
            await Assert.ThrowsAsync<ServiceCommunicationException>(() => connection.ConnectAsync(new VpnLocation("GB"), VpnConnectionReason.UI));
        }
    }
}
