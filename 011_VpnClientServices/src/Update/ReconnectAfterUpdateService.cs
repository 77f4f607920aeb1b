/*
 * Reconnects the VPN once, on the first run after an application update, if the background service
 * reports that it was connected before. Initialize subscribes to the service communication
 * Establish event. The first Establish either proceeds at once, when the service is already
 * synchronized, or waits for a single Synchronized event. Both paths end in
 * ConnectAfterSynchronization, which checks the update, prior-connection and subscription
 * conditions before connecting to the current virtual location. Dispose detaches both handlers.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Foundation.Annotations;
using Foundation.Rpc.Client;
using Foundation.Vpn;
using Vpn.Client.Infrastructure.Initialization;
using Vpn.Client.Rpc;
using Vpn.Client.Services.Connection;
using Vpn.Client.Services.FirstRun;
using Vpn.Client.Services.Subscription;
using Vpn.Client.Services.VirtualLocation;
using Vpn.Client.Sdk.Synchronization;
using Vpn.Common.Rpc.Queries;

#nullable enable

namespace Vpn.Client.Services.Update
{
    internal sealed class ReconnectAfterUpdateService : IInitializable, IDisposable
    {
        public ReconnectAfterUpdateService(IFirstRunService firstRunService, 
            IConnectionService connectionService,
            IServiceManagement serviceManagement,
            ISubscriptionService subscriptionService,
            IServiceCommunication serviceCommunication,
            IServiceSynchronization serviceSynchronization,
            IVirtualLocationService virtualLocationService,
            IConnectionServiceSettings connectionServiceSettings)
        {
            _firstRunService = firstRunService.NotNull();
            _serviceManagement = serviceManagement.NotNull();
            _connectionService = connectionService.NotNull();
            _subscriptionService = subscriptionService.NotNull();
            _serviceCommunication = serviceCommunication.NotNull();
            _serviceSynchronization = serviceSynchronization.NotNull();
            _virtualLocationService = virtualLocationService.NotNull();
            _connectionServiceSettings = connectionServiceSettings.NotNull();
        }

        public void Initialize()
        {
            _serviceCommunication.Establish += OnEstablish;
        }

        private async void OnEstablish(object? sender, EventArgs args)
        {
            // Removing itself first makes this a one-shot handler, so a later re-establishment of
            // the communication channel does not start another reconnect attempt.
            _serviceCommunication.Establish -= OnEstablish;
            
            if (_serviceSynchronization.IsSynchronized)
                await ConnectAfterSynchronization();
            else
                _serviceSynchronization.Synchronized += OnServiceSynchronized;
        }

        public void Dispose()
        {
            _serviceCommunication.Establish -= OnEstablish;
            _serviceSynchronization.Synchronized -= OnServiceSynchronized;
        }

        private async void OnServiceSynchronized(object? sender, EventArgs args)
        {
            // Also one-shot: it unsubscribes before connecting, so a repeated Synchronized event
            // cannot start a second connection.
            _serviceSynchronization.Synchronized -= OnServiceSynchronized;
            await ConnectAfterSynchronization();
        }

        private async Task ConnectAfterSynchronization()
        {
            try
            {
                // Returns without connecting unless all of these hold: this is the first run after
                // an update, the service answers WasConnectedQuery with true, and either
                // ReconnectOnPremiumUserSignOut is set or the user is signed in with a premium
                // subscription. Example: first run after update, was connected, setting off,
                // signed in but not premium, so it returns. The query is a synchronous request to
                // the service.
                if (!_firstRunService.FirstRunAfterUpdate
                    || !_serviceManagement.Request<BooleanResponse>(new WasConnectedQuery()).Value
                    || (!_connectionServiceSettings.ReconnectOnPremiumUserSignOut
                        && (!_subscriptionService.SubscriptionInfo.IsSignedIn
                            || !_subscriptionService.SubscriptionInfo.IsPremium)))
                    return;

                // The connection reason is ApplicationRun, and the target is whatever virtual
                // location is current at this moment.
                await _connectionService.ConnectAsync(_virtualLocationService.CurrentLocation,
                    VpnConnectionReason.ApplicationRun).ConfigureAwait(false);
            }
            catch (ServiceCommunicationException)
            {
                // A ServiceCommunicationException from the service requests is only written to
                // debug output, so the reconnect is skipped instead of escaping the async void
                // handler.
                Debug.WriteLine("VpnClientService was not initialized before the VPN Client auto update.");
            }
        }

        private readonly IFirstRunService _firstRunService;
        private readonly IServiceManagement _serviceManagement;
        private readonly IConnectionService _connectionService;
        private readonly ISubscriptionService _subscriptionService;
        private readonly IServiceCommunication _serviceCommunication;
        private readonly IServiceSynchronization _serviceSynchronization;
        private readonly IVirtualLocationService _virtualLocationService;
        private readonly IConnectionServiceSettings _connectionServiceSettings;
    }
}
