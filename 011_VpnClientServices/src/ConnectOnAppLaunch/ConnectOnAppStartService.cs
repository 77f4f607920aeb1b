/*
 * Starts a VPN connection to the current virtual location when the app launches, but only once the
 * service communication channel is established and the service is synchronized. Connect checks
 * these two conditions in order. When one is not met, it attaches a handler to the matching event
 * and then re-checks the flag. Each handler detaches itself and calls Connect again, so both
 * checks run once more before ConnectInternal issues the request.
 */
using System;
using System.Threading.Tasks;
using Foundation.Annotations;
using Vpn.Client.Services.Connection;
using Vpn.Client.Services.VirtualLocation;
using Foundation.Rpc.Client;
using Vpn.Client.Sdk.Synchronization;

namespace Vpn.Client.Services.ConnectOnAppLaunch
{
    /// <inheritdoc />
    public class ConnectOnAppStartService : IConnectOnAppStartService
    {
        private readonly IConnectionService connectionService;
        private readonly IVirtualLocationService virtualLocationService;
        private readonly IServiceCommunication serviceCommunication;
        private readonly IServiceSynchronization serviceSynchronization;

        /// <summary>
        /// Ctor
        /// </summary>
        public ConnectOnAppStartService(
            IConnectionService connectionService,
            IVirtualLocationService virtualLocationService,
            IServiceCommunication serviceCommunication,
            IServiceSynchronization serviceSynchronization)
        {
            this.connectionService = Check.NotNull(connectionService, nameof(connectionService));
            this.virtualLocationService = Check.NotNull(virtualLocationService, nameof(virtualLocationService));
            this.serviceCommunication = Check.NotNull(serviceCommunication, nameof(serviceCommunication));
            this.serviceSynchronization = Check.NotNull(serviceSynchronization, nameof(serviceSynchronization));
        }

        private IConnectionService ConnectionService
        {
            get { return connectionService; }
        }

        private IVirtualLocationService VirtualLocationService
        {
            get { return virtualLocationService; }
        }

        private IServiceCommunication ServiceCommunication
        {
            get { return serviceCommunication; }
        }

        private IServiceSynchronization ServiceSynchronization
        {
            get { return serviceSynchronization; }
        }

        /// <inheritdoc />
        public async Task Connect()
        {
            // The synchronization state is consulted only after communication is established;
            // otherwise the code waits for the Establish event first.
            if (ServiceCommunication.IsEstablished)
            {
                if (ServiceSynchronization.IsSynchronized)
                {
                    await ConnectInternal()
                        .ConfigureAwait(false);
                }
                else
                {
                    // Subscribing before re-checking covers synchronization finishing between the
                    // first check and the subscription, which would otherwise leave the handler
                    // waiting for an event already raised. If the flag is now set, the handler is
                    // removed and the connection is made directly.
                    ServiceSynchronization.Synchronized += ServiceSynchronization_Synchronized;
                    if (ServiceSynchronization.IsSynchronized)
                    {
                        ServiceSynchronization.Synchronized -= ServiceSynchronization_Synchronized;
                        await ConnectInternal()
                            .ConfigureAwait(false);
                    }
                }
            }
            else
            {
                // Same subscribe-then-recheck pattern; on success Connect runs again from the top,
                // so the synchronization check is then applied.
                ServiceCommunication.Establish += ServiceCommunication_Establish;
                if (ServiceCommunication.IsEstablished)
                {
                    ServiceCommunication.Establish -= ServiceCommunication_Establish;
                    await Connect()
                        .ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Uses whatever location is current at the moment of the call and tags the request with
        /// ApplicationRun as the reason.
        /// </summary>
        private Task ConnectInternal()
        {
            return ConnectionService.ConnectAsync(
                VirtualLocationService.CurrentLocation,
                Foundation.Vpn.VpnConnectionReason.ApplicationRun);
        }

        private async void ServiceCommunication_Establish(object sender, EventArgs e)
        {
            // Unsubscribing first makes this handler one-shot, so later Establish raises do not
            // start further launch connections.
            ServiceCommunication.Establish -= ServiceCommunication_Establish;
            // As an async void handler, any exception from Connect cannot be awaited by the
            // event's raiser, so it is caught here and the launch connection is skipped.
            try
            {
                await Connect();
            }
            catch (Exception)
            {
            }
        }

        private async void ServiceSynchronization_Synchronized(object sender, EventArgs e)
        {
            // Same one-shot removal. Connect is re-entered from the top, so the communication
            // check is repeated before connecting.
            ServiceSynchronization.Synchronized -= ServiceSynchronization_Synchronized;
            try
            {
                await Connect();
            }
            catch (Exception)
            {
            }
        }
    }
}
