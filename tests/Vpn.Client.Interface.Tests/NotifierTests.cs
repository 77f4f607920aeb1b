/*
 * Each test builds its own ClientHarness and resolves a notifier or presenter from the container,
 * discarding the result, so that the instance exists during the actions that follow. Each test
 * then drives IConnectionService and VpnServiceStandIn and checks what reached the harness
 * recorders. The expected texts are built from LocalizedResources format strings with the harness
 * product name "ZenneBex", so they must match exactly.
 */
using System.Globalization;
using System.Threading.Tasks;
using Foundation.Vpn;
using Prism.Events;
using Prism.Interactivity.InteractionRequest;
using Unity;
using Vpn.Client.Interface.Common;
using Vpn.Client.Interface.Events;
using Vpn.Client.Interface.Events.MainWindow;
using Vpn.Client.Interface.Services;
using Vpn.Client.Rpc;
using Vpn.Client.Services.Connection;
using ConnectionState = Vpn.Common.Rpc.ConnectionState;
using Vpn.Common.Rpc.Commands;
using Xunit;

namespace Vpn.Client.Interface.Tests
{
    /// <summary>The interface's notifiers, built by the container as the interface module registers them.</summary>
    public class NotifierTests
    {
        /// <summary>
        /// With the traffic used up, the second connect fails. Being online leads to
        /// ShowTrafficExceeded, and being offline leads to ShowNoInternetConnectionError.
        /// </summary>
        [Theory]
        [InlineData(true, "ShowTrafficExceeded")]
        [InlineData(false, "ShowNoInternetConnectionError")]
        public async Task FailedConnect_ShowsTheErrorOfItsCause(bool online, string error)
        {
            using var client = new ClientHarness();
            client.Container.Resolve<ConnectionErrorNotifier>();
            var connection = client.Container.Resolve<IConnectionService>();
            // A free user uses up the day's traffic: the service ends the tunnel and refuses the next one.
            await connection.ConnectAsync(new VpnLocation("us"), VpnConnectionReason.ApplicationRun);
            client.Service.AddTraffic(VpnServiceStandIn.FreeDailyLimit, 0);
            client.Network.IsConnectedToInternet = online;

            await connection.ConnectAsync(new VpnLocation("us"), VpnConnectionReason.ApplicationRun);

            // Errors.Calls holds method names only, and the array equality needs exactly one call,
            // so the first, successful connect must raise no error.
            Assert.Equal(new[] { error }, client.Errors.Calls);
        }

        [Fact]
        public async Task KillSwitch_ShowsAlertMainWindowAndTrayNotification()
        {
            using var client = new ClientHarness();
            var events = client.Container.Resolve<IEventAggregator>();
            var shown = 0;
            Notification notification = null;
            events.GetEvent<ShowAndActivateMainWindowEvent>().Subscribe(() => shown++);
            events.GetEvent<SystemNotificationEvent>().Subscribe(n => notification = n);
            client.Container.Resolve<KillSwitchActivatedNotifier>();
            // The kill switch is turned on through the service before connecting. DropTunnel with
            // Reconnect then must yield one alert, one main-window activation and one tray
            // notification.
            client.Container.Resolve<IServiceManagement>().Execute(new UpdateUserSettingsCommand { KillSwitch = true });
            await client.Container.Resolve<IConnectionService>().ConnectAsync(new VpnLocation("us"), VpnConnectionReason.ApplicationRun);

            client.Service.DropTunnel(VpnConnectionReason.Reconnect);

            var text = string.Format(CultureInfo.CurrentCulture, LocalizedResources.KillSwitchDuringReconnect_Text, "ZenneBex");
            // The alert title arrives in the placement slot of RecordingAlertService's (message,
            // placement) tuple.
            Assert.Equal(new[] { (text, LocalizedResources.KillSwitchActivated_Title) }, client.Alerts.Errors);
            Assert.Equal(1, shown);
            Assert.Equal(string.Format(CultureInfo.CurrentCulture, LocalizedResources.TrayNotification_KillSwitchActivatedTitle, "ZenneBex"), notification?.Title);
        }

        [Fact]
        public async Task ManualConnect_WithAnotherVpnUp_GoesOnOnlyWhenTheUserSaysSo()
        {
            using var client = new ClientHarness();
            client.Adapters.Add(new TunnelAdapter("Other VPN Adapter"));
            client.Container.Resolve<ActiveTunnelConnectionWarningPresenter>();
            var connection = client.Container.Resolve<IConnectionService>();

            // Answering true on the first attempt leaves the service Disconnected, and answering
            // false on the second lets it end Connected.
            client.Confirmation.Answer = true;
            await connection.ConnectAsync(new VpnLocation("us"), VpnConnectionReason.UI);
            Assert.Equal(ConnectionState.Disconnected, client.Service.State);

            client.Confirmation.Answer = false;
            await connection.ConnectAsync(new VpnLocation("us"), VpnConnectionReason.UI);
            Assert.Equal(ConnectionState.Connected, client.Service.State);

            // The format arguments are the adapter's description, then the product's DisplayName.
            // Both attempts asked, so the same text is expected twice.
            var text = string.Format(CultureInfo.InvariantCulture, LocalizedResources.AnotherVpn_Text, "Other VPN Adapter", "ZenneBex");
            Assert.Equal(new[] { text, text }, client.Confirmation.Texts);
        }

        [Fact]
        public async Task ManualConnect_WithoutAnotherVpn_AsksNothing()
        {
            using var client = new ClientHarness();
            client.Container.Resolve<ActiveTunnelConnectionWarningPresenter>();

            // With Adapters empty, no dialog is shown and the connect goes straight through.
            await client.Container.Resolve<IConnectionService>().ConnectAsync(new VpnLocation("us"), VpnConnectionReason.UI);

            Assert.Empty(client.Confirmation.Texts);
            Assert.Equal(ConnectionState.Connected, client.Service.State);
        }
    }
}
