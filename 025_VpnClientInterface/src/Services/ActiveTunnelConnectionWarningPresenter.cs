/*
 * Warns the user when they start a connection by hand while another VPN product already has a
 * connected tunnel. Initialize subscribes to the manual-connecting event, and Dispose removes that
 * handler. On each event the detection service is asked for connected VPN products. If one exists,
 * a confirmation dialog is shown and its task is handed back through the event args.
 */
using System;
using System.Globalization;
using System.Linq;
using Foundation.Annotations;
using Foundation.Sdk;
using Vpn.Client.Infrastructure.Initialization;
using Vpn.Client.Interface.Common;
using Vpn.Client.Services.Connection;
using Vpn.Client.Services.Dialogs;

namespace Vpn.Client.Interface.Services
{
    internal sealed class ActiveTunnelConnectionWarningPresenter : IInitializable, IDisposable
    {
        private readonly IConnectionNotify myConnectionNotify;
        private readonly IConfirmationDialogService myConfirmationDialogService;
        private readonly Foundation.Vpn.Diagnostics.IConnectedVpnDetectionService myAnotherVpnDetectionService;
        private readonly IProductInstance myProductInstance;

        public ActiveTunnelConnectionWarningPresenter(
            IConnectionNotify connectionNotify,
            IConfirmationDialogService confirmationDialogService,
            Foundation.Vpn.Diagnostics.IConnectedVpnDetectionService anotherVpnDetectionService,
            IProductInstance productInstance)
        {
            Check.NotNull(connectionNotify, nameof(connectionNotify));
            Check.NotNull(confirmationDialogService, nameof(confirmationDialogService));
            Check.NotNull(anotherVpnDetectionService, nameof(anotherVpnDetectionService));
            Check.NotNull(productInstance, nameof(productInstance));
            myConnectionNotify = connectionNotify;
            myConfirmationDialogService = confirmationDialogService;
            myAnotherVpnDetectionService = anotherVpnDetectionService;
            myProductInstance = productInstance;
        }

        public void Initialize()
        {
            myConnectionNotify.ManualConnecting += OnManualConnecting;
        }

        private void OnManualConnecting(object _, ManualConnectingEventArgs args)
        {
            // Only the first detected product is named in the warning. When none is found, the
            // handler returns and leaves the args untouched.
            var vpnNetworkInterface = myAnotherVpnDetectionService.EnumerateConnectedVpnProducts().FirstOrDefault();
            if (vpnNetworkInterface != null)
            {
                // The interface name fills placeholder {0} of the resource text and the product's
                // display name fills {1}, formatted with the invariant culture.
                string confirmationText = string.Format(
                    CultureInfo.InvariantCulture,
                    LocalizedResources.AnotherVpn_Text,
                    vpnNetworkInterface.Name,
                    myProductInstance.DisplayName);
                // The dialog is not awaited here. Its task itself is set as the cancel task on the
                // event args.
                args.SetCancelTask(myConfirmationDialogService.ShowConfirmationDialog(
                    LocalizedResources.AnotherVpn_Title,
                    confirmationText,
                    "Vpn.Client/Tunnel-Warning-Icon",
                    LocalizedResources.AnotherVpn_ConnectAnyway,
                    null));
            }
        }
        
        public void Dispose()
        {
            myConnectionNotify.ManualConnecting -= OnManualConnecting;
        }
    }
}
