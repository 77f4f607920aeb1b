/*
 * Holds the split-tunneling page state as two toggles, bypass and route via VPN, kept in local
 * fields until ApplyChanges writes them to user settings. Turning either one on turns the other
 * off, and turning route on while IP leak prevention is active first asks the user to confirm.
 * Navigation reloads both toggles from settings and refreshes the counts and availability. Both
 * navigate commands open the selection view with the current change state and ApplyChanges as a
 * callback. Applying route on saves the leak-prevention setting aside and turns it off; applying
 * route off restores it.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Prism.Commands;
using Prism.Regions;
using Vpn.Client.Interface.Tracking;
using Vpn.Client.Interface.ViewModels.SplitTunneling;
using Vpn.Client.Services.Connection;
using Vpn.Client.Services.Dialogs;
using Vpn.Client.Services.UserSettings;
using ZenneBex.Executable.Views.SplitTunneling;
using Foundation.Annotations;
using ZenneBex.Executable.Properties;

namespace ZenneBex.Executable.ViewModels.SplitTunneling
{
	internal class SplitTunnelingViewModel : SettingsViewModelBase
	{
		private readonly IUserSettingsService userSettingsService;

		private readonly IConfirmationDialogService confirmationDialogService;
        private bool bypassVpn;
        private bool routeViaVpn;

		public SplitTunnelingViewModel(IUserSettingsService userSettingsService, IReconnectService reconnectService, IConfirmationDialogService confirmationDialogService)
			: base(reconnectService)
		{
			this.userSettingsService = Check.NotNull(userSettingsService, "userSettingsService");
			this.confirmationDialogService = Check.NotNull(confirmationDialogService, "confirmationDialogService");
		}

		/// <summary>
		/// Split tunneling is offered only while local network protection is off.
		/// </summary>
		public bool IsSplitTunnelingAvailable => !userSettingsService.LocalNetworkProtection.Value;

		public ICommand BypassVpnCommand => new DelegateCommand<UIEventDescription>(NavigateToBypassVpn);

		public ICommand RouteViaVpnCommand => new DelegateCommand<UIEventDescription>(NavigateToRouteViaVpn);

		public bool BypassVpn
		{
            get => bypassVpn;
		    set
		    {
                bypassVpn = value;
                TrackUIActionEvent(nameof(BypassVpn), value);

                RaisePropertyChanged(nameof(BypassVpn));
		        // Only turning bypass on clears route; turning it off leaves route as it is.
		        if (value)
		        {
                    routeViaVpn = false;
                    TrackUIActionEvent(nameof(RouteViaVpn), false);
                    RaisePropertyChanged(nameof(RouteViaVpn));
                }

                CheckIsReconnectRequired();
            }
        }

		public bool RouteViaVpn
		{
            get => routeViaVpn;
		    set => SetRouteViaVpn(value);
		}

		/// <summary>
		/// Counts only entries whose flag is set, summed over domains and processes; for example, 2
		/// excluded domains and 1 excluded process give 3.
		/// </summary>
		public int BypassVpnCount => userSettingsService.ExcludedDomainsList.Value.Count(x => x.Excluded) + userSettingsService.ExcludedProcessesList.Value.Count(x => x.Excluded);

		public int RouteViaVpnCount => userSettingsService.RoutedDomainsList.Value.Count(x => x.Routed) + userSettingsService.RoutedProcessesList.Value.Count(x => x.Routed);

        /// <summary>
        /// Runs as async void from the setter, so the property keeps its old value until the user
        /// answers the dialog.
        /// </summary>
        private async void SetRouteViaVpn(bool value)
        {
            // No dialog is needed to turn route off, or to turn it on while leak prevention is
            // off.
            var confirmed = !value || !userSettingsService.PreventIPLeaks.Value;
            if (!confirmed)
            {
                // If the user declines, the fields stay untouched.
                confirmed = await confirmationDialogService.ShowConfirmationDialog(
                    Resources.SplitTunnelingSelection_RouteViaVpn,
                    string.Format(System.Globalization.CultureInfo.InvariantCulture, Resources.SplitTunnelingSelection_RouteViaVpnConfirmationFormat,
                        Resources.Settings_PreventIPleak, Resources.SplitTunnelingSelection_RouteViaVpn), "CloseCurrentView", null, Resources.Dialog_Proceed);
            }

            if (confirmed)
            {
                routeViaVpn = value;
                TrackUIActionEvent(nameof(RouteViaVpn), value);
                if (value)
                {
                    bypassVpn = false;
                    TrackUIActionEvent(nameof(BypassVpn), false);
                    RaisePropertyChanged(nameof(BypassVpn));
                }

                CheckIsReconnectRequired();
            }

            // Raised even when the user declines, so a bound toggle that was flipped snaps back to
            // the stored value.
            RaisePropertyChanged(nameof(RouteViaVpn));
        }
        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            base.OnNavigatedTo(navigationContext);
            TrackUIViewEvent(nameof(SplitTunnelingView));
            // Fields are set directly rather than through the setters, so loading fires no
            // tracking events and shows no confirmation.
            bypassVpn = userSettingsService.ExcludeDomains.Value;
            routeViaVpn = userSettingsService.RouteDomains.Value;
            IsReconnectDeclined = false;
            CheckIsReconnectRequired();
            RaisePropertyChanged(nameof(BypassVpn));
            RaisePropertyChanged(nameof(RouteViaVpn));
            RaisePropertyChanged(nameof(BypassVpnCount));
            RaisePropertyChanged(nameof(RouteViaVpnCount));
            RaisePropertyChanged(nameof(IsSplitTunnelingAvailable));
        }

        /// <summary>
        /// Logs a toggle change as a click event, with the new value in Notes as lowercase true or
        /// false.
        /// </summary>
        private void TrackUIActionEvent(string action, bool val)
        {
            var description = new UIEventDescription
            {
                Action = action,
                Notes = val.ToString().ToLowerInvariant(),
                Placement = nameof(SplitTunnelingView),
            };
            TrackUIClickEvent(description);
        }

		private void NavigateToBypassVpn(UIEventDescription description)
		{
		    // Passes whether the local toggles differ from the stored settings, and ApplyChanges
		    // as the callback under OnTransitionToVpnKey.
		    var parameters = new NavigationParameters
		    {
		        { Constants.SplitTunnelingSelectionTypeKey, SplitTunnelingSelectionType.BypassVpn },
		        { Constants.ViewModelChangeKey, IsSelectionChanged() },
		        { Constants.OnTransitionToVpnKey, new Action(ApplyChanges) }
            };
		    NavigateTo<SplitTunnelingSelectionView>(parameters);
		}

		private void NavigateToRouteViaVpn(UIEventDescription description)
		{
		    var parameters = new NavigationParameters
		    {
		        { Constants.SplitTunnelingSelectionTypeKey, SplitTunnelingSelectionType.RouteViaVpn },
		        { Constants.ViewModelChangeKey, IsSelectionChanged() },
		        { Constants.OnTransitionToVpnKey, new Action(ApplyChanges) }
		    };
		    NavigateTo<SplitTunnelingSelectionView>(parameters);
		}

		protected override void ApplyChanges()
		{
			// Leak prevention is changed only when the route setting actually flips, so applying
			// twice does not overwrite the saved value.
			if (userSettingsService.RouteDomains.Value != routeViaVpn)
			{
				if (routeViaVpn)
				{
                    // Example: with leak prevention on, applying route on stores true in the
                    // restore slot and turns leak prevention off; applying route off later sets it
                    // back to true.
                    userSettingsService.PreventIPLeaksRestore.Value = userSettingsService.PreventIPLeaks.Value;
                    userSettingsService.PreventIPLeaks.Value = false;
                }
				else
				{
                    userSettingsService.PreventIPLeaks.Value = userSettingsService.PreventIPLeaksRestore.Value;
                }
			}

            // Written after the leak-prevention step, because that step compares against the old
            // RouteDomains value.
            userSettingsService.ExcludeDomains.Value = bypassVpn;
            userSettingsService.RouteDomains.Value = routeViaVpn;

			CheckIsReconnectRequired();
		}

		protected override bool IsSelectionChanged()
        {
            // True if either local toggle differs from its stored setting.
            return userSettingsService.ExcludeDomains.Value != bypassVpn ||
				   userSettingsService.RouteDomains.Value != routeViaVpn;
		}
	}
}
