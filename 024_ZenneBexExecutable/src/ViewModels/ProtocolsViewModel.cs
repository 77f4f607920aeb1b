/*
 * Backs the protocol settings screen. It lists the service's VPN protocols with "auto" first and
 * binds the selected protocol to user settings. When the screen is entered, it snapshots the
 * protocol, remembers the protocol and kill switch values, and refreshes the list whenever the
 * service connection is established. The back, account and support actions all pass through
 * UIClickEvent. If a reconnect is possible and the snapshot reports a change, that method shows a
 * reconnect dialog instead of navigating. When the dialog closes, ApplyDialogResult restores the
 * remembered values unless a reconnect succeeded.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Foundation.Annotations;
using Foundation.Common.Data;
using Foundation.Rpc.Client;
using Prism.Regions;
using ZenneBex.Executable.Views.Dialogs;
using Vpn.Client.Interface.Common;
using Vpn.Client.Interface.Tracking;
using Vpn.Client.Rpc;
using Vpn.Client.Services.Connection;
using Vpn.Client.Services.Dialogs;
using Vpn.Client.Services.UserSettings;
using Vpn.Common.Rpc.Queries;

#endregion

namespace ZenneBex.Executable.ViewModels
{
    internal sealed class ProtocolsViewModel : SelnerexViewModelBase
    {
        #region Fields

        private readonly IServiceManagement serviceManagement;
        private readonly IUserSettingsService userSettingsService;
        private readonly IDialogService dialogService;
        private readonly IReconnectService reconnectService;
        private readonly IAlertService alertService;

        /// <summary>
        /// Built over GetSettingsSnapshot, so it only captures the selected protocol; a kill switch
        /// change on its own does not make it report a change.
        /// </summary>
        private readonly Snapshot settingsSnapshot;

        private readonly IServiceCommunication serviceCommunication;

        /// <summary>
        /// Values to roll back to. They are set on entering the screen and replaced after each
        /// successful reconnect.
        /// </summary>
        private string selectedProtocol;
        private bool killSwitch;

        /// <summary>
        /// Only a successful reconnect sets this to true. The protocol setter clears it, so a
        /// protocol change made after a reconnect is rolled back again.
        /// </summary>
        private bool isReconnected;

        #endregion

        #region Constructors

        public ProtocolsViewModel(IServiceManagement serviceManagement, IServiceCommunication serviceCommunication,
            IUserSettingsService userSettingsService, IDialogService dialogService, IReconnectService reconnectService,
            IAlertService alertService)
        {
            Check.NotNull(serviceManagement, nameof(serviceManagement));
            Check.NotNull(serviceCommunication, nameof(serviceCommunication));
            Check.NotNull(userSettingsService, nameof(userSettingsService));
            Check.NotNull(dialogService, nameof(dialogService));
            Check.NotNull(reconnectService, nameof(reconnectService));
            Check.NotNull(alertService, nameof(alertService));

            this.serviceManagement = serviceManagement;
            this.serviceCommunication = serviceCommunication;
            this.userSettingsService = userSettingsService;
            this.dialogService = dialogService;
            this.reconnectService = reconnectService;
            this.alertService = alertService;

            settingsSnapshot = new Snapshot(GetSettingsSnapshot);

            isReconnected = false;
        }

        #endregion

        #region Properties

        public string SelectedProtocol
        {
            get { return userSettingsService.Protocol.Value; }
            set
            {
                isReconnected = false;

                userSettingsService.Protocol.Value = value;

                TrackUIClickEvent(new UIEventDescription {Action = "SelectedProtocol", Placement = "Protocols", Notes = value.ToLowerInvariant()});
            }
        }

        public IEnumerable<string> Protocols
        {
            get
            {
                try
                {
                    // The protocol list is fetched again from the service on every read.
                    return serviceManagement.Request(new VpnProtocolOptionsQuery()).Protocols.OrderBy(info => info,
                        new AutoOnTopComparer());
                }
                catch (ServiceCommunicationException)
                {
                    // An empty list is returned if the service is unreachable. OnEstablish raises
                    // a change for this property, so the view reads it again once the connection
                    // is back.
                    return Enumerable.Empty<string>();
                }
            }
        }

        #endregion

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            settingsSnapshot.TakeSnapshot();
            selectedProtocol = SelectedProtocol;
            killSwitch = userSettingsService.KillSwitch.Value;

            // This handler is removed in OnNavigatedFrom. Without that removal, each visit to the
            // screen would add another handler.
            serviceCommunication.Establish += OnEstablish;

            base.OnNavigatedTo(navigationContext);

            TrackUIViewEvent("Protocols");
        }

        public override void OnNavigatedFrom(NavigationContext navigationContext)
        {
            serviceCommunication.Establish -= OnEstablish;
            base.OnNavigatedFrom(navigationContext);
        }

        protected override void GoBack(UIEventDescription description)
        {
            UIClickEvent(description, base.GoBack);
        }

        protected override void Account(UIEventDescription description)
        {
            UIClickEvent(description, base.Account);
        }

        protected override void Support(UIEventDescription description)
        {
            UIClickEvent(description, base.Support);
        }

        #region Private Methods

        private void UIClickEvent(UIEventDescription description, Action<UIEventDescription> onConfirmed)
        {
            // The dialog appears only when both conditions hold. Otherwise the navigation action
            // runs straight away.
            if (reconnectService.CanReconnect && settingsSnapshot.IsChanged)
            {
                // This is true only when the kill switch was on at entry and is off now. Going
                // from off to on gives false.
                var isKillSwitchChanged = killSwitch && !userSettingsService.KillSwitch.Value;

                var parameters = new NavigationParameters
                {
                    {"UIEvent", description.Action},
                    {"reconnect", new Func<UIEventDescription, Task>(_ => ReconnectAsync(description, onConfirmed))},
                    {Dialogs.ReconnectDialogViewModel.IsDisablingKillSwitchKey, isKillSwitchChanged}
                };

                // ApplyDialogResult is passed as the callback to run when the dialog closes.
                dialogService.Show<ReconnectDialog>(parameters, ApplyDialogResult);
            }
            else
            {
                onConfirmed(description);
            }
        }

        private async Task ReconnectAsync(UIEventDescription description, Action<UIEventDescription> onConfirmed)
        {
            TrackUIClickEvent(description);

            await ReconnectAsync();

            onConfirmed(description);
        }
        private async Task ReconnectAsync()
        {
            try
            {
                await reconnectService.ReconnectAsync();
                // Storing the new values here makes them the baseline, and isReconnected stops
                // ApplyDialogResult from reverting them.
                selectedProtocol = SelectedProtocol;
                killSwitch = userSettingsService.KillSwitch.Value;

                isReconnected = true;
            }
            catch (ServiceCommunicationException)
            {
                // A failed reconnect leaves isReconnected unchanged, so closing the dialog
                // restores the remembered settings.
                alertService.ShowError(LocalizedResources.Connection_CantConnect,
                        LocalizedResources.AlertMessage_CantConnectToService);
            }
        }

        private void OnEstablish(object sender, EventArgs e)
        {
            RaisePropertyChanged(nameof(Protocols));
        }

        private void ApplyDialogResult()
        {
            if (!isReconnected)
            {
                // Setting the value through the property also clears isReconnected and records a
                // click event for the restored protocol.
                SelectedProtocol = selectedProtocol;
                userSettingsService.KillSwitch.Value = killSwitch;
            }
            
            // Raised in both cases so the bound selection matches the stored setting.
            RaisePropertyChanged(nameof(SelectedProtocol));
        }

        private object GetSettingsSnapshot()
        {
            return SelectedProtocol;
        }

        #endregion

        #region Nested Types

        private sealed class AutoOnTopComparer : IComparer<string>
        {
            private const string Auto = "auto";

            /// <summary>
            /// "auto" is matched without regard to case, ranks before every other name, and ties
            /// only with itself. Other names use invariant culture order. For example, "udp",
            /// "Auto", "tcp" sorts to "Auto", "tcp", "udp".
            /// </summary>
            public int Compare(string x, string y)
            {
                if (x.Equals(Auto, StringComparison.OrdinalIgnoreCase) &&
                    y.Equals(Auto, StringComparison.OrdinalIgnoreCase))
                {
                    return 0;
                }

                if (x.Equals(Auto, StringComparison.OrdinalIgnoreCase))
                {
                    return -1;
                }

                if (y.Equals(Auto, StringComparison.OrdinalIgnoreCase))
                {
                    return 1;
                }

                return StringComparer.InvariantCulture.Compare(x, y);
            }
        }

        #endregion
    }
}
