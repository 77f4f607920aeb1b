/*
 * Keeps the client's view of the VPN connection in step with a background service reached through
 * IServiceManagement: state and last-connection info are fetched by query, connect and disconnect
 * are sent as commands, and state callbacks from the service are re-raised as StateChanged. It
 * also reconnects on its own when the virtual location or the user type changes, queuing each
 * reconnect on a TaskQueue that supplies a cancellation token. Dispose detaches everything the
 * constructor attached.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;

using Foundation.Annotations;
using Foundation.Common;
using Foundation.Common.Reactive;
using Foundation.Common.Threading;
using Foundation.Rpc.Client;
using Foundation.Vpn;

using NLog;

using Vpn.Client.Rpc;
using Vpn.Client.Rpc.Faults;
using Vpn.Client.Services.Subscription;
using Vpn.Client.Services.VirtualLocation;
using Vpn.Common.Rpc.Callbacks;
using Vpn.Common.Rpc.Commands;
using Vpn.Common.Rpc.Queries;

namespace Vpn.Client.Services.Connection
{
    internal sealed class ConnectionService : IConnectionService, IConnectionStateInfo, IDisposable
    {
        private static readonly ILogger Log = LogManager.GetCurrentClassLogger();

        private readonly IConnectionServiceSettings _connectionServiceSettings;
        private readonly IServiceManagement _serviceManagement;
        private readonly IDisposable _stateSubscription;
        private readonly IVirtualLocationService _virtualLocationService;
        private readonly IUserService _userService;
        private readonly TaskQueue _taskQueue;

        /// <summary>
        /// Raised only while HandleUserTypeChanged forces the default location, so the
        /// location-changed event that assignment may raise does not queue a second reconnect.
        /// </summary>
        private bool _hideCurrentLocationChangedEvents;

        public ConnectionService(
            IConnectionServiceSettings connectionServiceSettings,
            IServiceManagement serviceManagement,
            ICallbackObservable callbackObservable,
            IVirtualLocationService virtualLocationService,
            IUserService userService)
        {
            Check.NotNull(connectionServiceSettings, nameof(connectionServiceSettings));
            Check.NotNull(serviceManagement, nameof(serviceManagement));
            Check.NotNull(callbackObservable, nameof(callbackObservable));
            Check.NotNull(virtualLocationService, nameof(virtualLocationService));
            Check.NotNull(userService, nameof(userService));

            _connectionServiceSettings = connectionServiceSettings;
            _serviceManagement = serviceManagement;
            // ReSharper disable once InconsistentlySynchronizedField
            _stateSubscription = callbackObservable.GetObservable<ConnectionStateChangedCallback>().Subscribe(OnConnectionStateChanged);
            _virtualLocationService = virtualLocationService;
            _userService = userService;
            _taskQueue = new TaskQueue();

            _virtualLocationService.CurrentLocationChanged += HandleCurrentLocationChanged;

            _userService.UserTypeChanged += HandleUserTypeChanged;
        }

        public event ValueEventHandler<ConnectionState> StateChanged;

        public event ValueEventHandler<Vpn.Common.Rpc.ConnectionFailedState> FailedToConnect;

        public ConnectionState State
        {
            get
            {
                // The service is queried on every read with nothing cached; if it cannot be
                // reached the connection is reported as Disconnected instead of throwing.
                try
                {
                    return ToConnectionState(_serviceManagement.Request<ConnectionStateResponse>(new ConnectionStateQuery()).ConnectionState);
                }
                catch (ServiceCommunicationException)
                {
                    return ConnectionState.Disconnected;
                }
            }
        }

        public LastConnectionInfo LastConnectionInfo
        {
            get
            {
                // An unreachable service yields LastConnectionInfo.Empty instead of an exception.
                try
                {
                    return _serviceManagement.Request<LastConnectionInfoResponse>(new LastConnectionInfoQuery()).LastConnectionInfo;
                }
                catch (ServiceCommunicationException)
                {
                    return LastConnectionInfo.Empty;
                }
            }
        }

        public async Task ConnectAsync(VpnLocation location, Reason reason)
        {
            Check.NotNull(location, nameof(location));

            // Only the location's code is sent. A VpnConnectionFaultException is not rethrown but
            // raised through FailedToConnect, so an awaiting caller sees success and must listen
            // to that event; other exceptions propagate.
            try
            {
                await _serviceManagement.ExecuteAsync(new VpnConnectCommand { Location = location.Code, Reason = reason }).ConfigureAwait(false);
            }
            catch (VpnConnectionFaultException ex)
            {
                FailedToConnect.SafeEmit(this, ex.FaultType);
            }
        }

        public async Task<bool> DisconnectAsync(Reason reason)
        {
            // Returns false instead of throwing when the service cannot be reached.
            try
            {
                await _serviceManagement.ExecuteAsync(new VpnDisconnectCommand { Reason = reason }).ConfigureAwait(false);
                return true;
            }
            catch (ServiceCommunicationException)
            {
                return false;
            }
        }

        public void Dispose()
        {
            _stateSubscription.Dispose();

            _virtualLocationService.CurrentLocationChanged -= HandleCurrentLocationChanged;
            _userService.UserTypeChanged -= HandleUserTypeChanged;

            _taskQueue.Dispose();
        }

        /// <summary>
        /// Any value outside the four known states throws InvalidEnumArgumentException, which the
        /// State getter does not catch.
        /// </summary>
        private static ConnectionState ToConnectionState(Vpn.Common.Rpc.ConnectionState state)
        {
            switch (state)
            {
                case Vpn.Common.Rpc.ConnectionState.Disconnected:
                    return ConnectionState.Disconnected;
                case Vpn.Common.Rpc.ConnectionState.Connected:
                    return ConnectionState.Connected;
                case Vpn.Common.Rpc.ConnectionState.Connecting:
                    return ConnectionState.Connecting;
                case Vpn.Common.Rpc.ConnectionState.Disconnecting:
                    return ConnectionState.Disconnecting;
                default:
                    throw new InvalidEnumArgumentException(@"Unsupported: " + state);
            }
        }

        private void OnConnectionStateChanged(ConnectionStateChangedCallback callback)
        {
            var value = ToConnectionState(callback.ConnectionState);
            StateChanged?.Invoke(this, new ValueEventArgs<ConnectionState>(value));
        }

        private void HandleCurrentLocationChanged(object sender, ValueEventArgs<VpnLocation> e)
        {
            Log.Trace(CultureInfo.InvariantCulture, "{0}='{2}', {1}", "CurrentLocation", "HideEvent", e.Value);
            // Each location change queues an immediate reconnect to the new location unless the
            // change came from HandleUserTypeChanged.
            if (!Volatile.Read(ref _hideCurrentLocationChangedEvents))
            {
                _taskQueue.Enqueue(token => ReconnectAsync(e.Value, TimeSpan.Zero, token));
            }
        }

        private void HandleUserTypeChanged(object sender, ValueEventArgs<UserType> e)
        {
            Log.Trace(CultureInfo.InvariantCulture, "{0}='{2}', {1}", "UserT", "HideEvent", e.Value);
            // A user who becomes Free is moved to the default location; the flag is cleared in
            // finally so it is never left set if the setter throws.
            if (e.Value == UserType.Free)
            {
                Volatile.Write(ref _hideCurrentLocationChangedEvents, true);
                try
                {
                    _virtualLocationService.CurrentLocation = _virtualLocationService.DefaultLocation;
                }
                finally
                {
                    Volatile.Write(ref _hideCurrentLocationChangedEvents, false);
                }
            }

            // Queued for every user-type change, Free or not; CurrentLocation is read when the
            // queued work runs, not when it is queued.
            _taskQueue.Enqueue(token => ReconnectAsync(_virtualLocationService.CurrentLocation, TimeSpan.FromSeconds(5), token));
        }

        /// <summary>
        /// Does nothing when disconnected or disconnecting. Example: a connected Free user with
        /// ReconnectOnPremiumUserSignOut false is disconnected and stays so; a Premium user is
        /// disconnected, waits reconnectDelay (zero for location changes, five seconds for
        /// user-type changes), then reconnects. Cancelling the token during the delay throws from
        /// Task.Delay.
        /// </summary>
        private async Task ReconnectAsync(VpnLocation location, TimeSpan reconnectDelay, CancellationToken cancellationToken)
        {
            if (State == ConnectionState.Connecting || State == ConnectionState.Connected)
            {
                await DisconnectAsync(VpnConnectionReason.Reconnect).ConfigureAwait(false);
                if (_userService.UserType == UserType.Premium || _connectionServiceSettings.ReconnectOnPremiumUserSignOut)
                {
                    await Task.Delay(reconnectDelay, cancellationToken).ConfigureAwait(false);
                    await ConnectAsync(location, VpnConnectionReason.Reconnect).ConfigureAwait(false);
                }
            }
        }
    }
}
