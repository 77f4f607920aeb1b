/*
 * Base for settings screens that hold back a changed selection while a VPN connection is up. On
 * leaving, OnNavigatedFrom asks the subclass whether its selection changed. If the client is
 * connected and the selection changed, IsReconnectRequired is set and ApplyChanges is not called;
 * otherwise the changes are applied at once. ReconnectCommand later applies them and reconnects,
 * and DeclineReconnectCommand only marks the offer as declined. While the screen is shown,
 * connection state changes re-evaluate the flag.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Foundation.Annotations;
using Prism.Commands;
using Prism.Regions;
using ZenneBex.Executable.Views;
using Vpn.Client.Interface.Common;
using Vpn.Client.Interface.Tracking;
using Vpn.Client.Interface.ViewModels;
using Vpn.Client.Services.Connection;

namespace ZenneBex.Executable.ViewModels
{
    internal abstract class SettingsViewModelBase : SelnerexViewModelBase
    {
        private readonly IReconnectService _reconnectService;

        private bool _isReconnectRequired;

        private bool _isReconnectDeclined;

        public SettingsViewModelBase(
            IReconnectService reconnectService)
        {
            _reconnectService = Check.NotNull(reconnectService, "reconnectService");
        }

        public bool IsReconnectRequired
        {
            get => _isReconnectRequired;
            set => SetProperty(ref _isReconnectRequired, value, "IsReconnectRequired");
        }

        public bool IsReconnectDeclined
        {
            get => _isReconnectDeclined;
            set => SetProperty(ref _isReconnectDeclined, value, "IsReconnectDeclined");
        }

        /// <summary>
        /// Steps run in order: navigate, apply, then reconnect, so the new selection is already in
        /// place when the reconnect starts.
        /// </summary>
        public ICommand ReconnectCommand => new DelegateCommand<UIEventDescription>(async d =>
        {
            NavigateTo<MainView>();
            ApplyChanges();
            await Reconnect(d);
        });

        public ICommand DeclineReconnectCommand => new DelegateCommand<UIEventDescription>(d =>
        {
            TrackUIClickEvent(d);
            IsReconnectDeclined = true;
        });

        protected async Task Reconnect(UIEventDescription description)
        {
            TrackUIClickEvent(description);

            // If the service reports that it cannot reconnect, the click is tracked and nothing
            // else happens.
            if (_reconnectService.CanReconnect)
            {
                try
                {
                    await _reconnectService.ReconnectAsync();
                }
                catch (Foundation.Rpc.Client.ServiceCommunicationException)
                {
                    // A communication failure with the service is shown to the user as a
                    // connection error instead of escaping the async command.
                    AlertService.ShowError(LocalizedResources.Connection_CantConnect, "reconnect_failed");
                }
            }
        }

        protected abstract bool IsSelectionChanged();

        protected abstract void ApplyChanges();

        protected virtual void CheckIsReconnectRequired()
        {
            // Example: connected with a changed selection gives true, while disconnected gives
            // false whatever the selection.
            IsReconnectRequired = ConnectionStateInfo.State == ConnectionState.Connected && IsSelectionChanged();
        }

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            base.OnNavigatedTo(navigationContext);

            ConnectionStateInfo.StateChanged += OnConnectionStateChanged;
        }

        public override void OnNavigatedFrom(NavigationContext navigationContext)
        {
            base.OnNavigatedFrom(navigationContext);

            // The flag is recomputed on leave. When no reconnect is needed the changes are applied
            // now; otherwise they wait for ReconnectCommand.
            CheckIsReconnectRequired();

            if (!IsReconnectRequired)
            {
                ApplyChanges();
            }

            // This pairs with the subscription in OnNavigatedTo, so state changes stop updating
            // this screen once it is left.
            ConnectionStateInfo.StateChanged -= OnConnectionStateChanged;
        }

        private void OnConnectionStateChanged(object sender, EventArgs e)
        {
            CheckIsReconnectRequired();
        }
    }
}
