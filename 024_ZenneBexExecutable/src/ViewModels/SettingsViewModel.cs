/*
 * Backs the settings page of a VPN client. Connection rating, Windows launch, always-on and kill
 * switch write straight to the user settings service, the kill switch only after a confirmation.
 * Prevent-IP-leak and local network protection are held in fields as pending values until
 * ApplyChanges commits them. IsSelectionChanged compares those fields with the stored settings.
 * OnNavigatedTo reloads the fields from storage and refreshes every bound property, so pending
 * values are replaced by the stored ones each time the page is entered.
 */
using System;
using System.Globalization;
using System.Linq;
using Foundation.Annotations;
using Foundation.Sdk;
using Prism.Commands;
using Prism.Regions;
using ZenneBex.Executable.Properties;
using ZenneBex.Executable.Views;
using ZenneBex.Executable.Views.SplitTunneling;
using Vpn.Client.Interface.Common;
using Vpn.Client.Interface.Tracking;
using Vpn.Client.Services.Connection;
using Vpn.Client.Services.Dialogs;
using Vpn.Client.Services.UserSettings;

namespace ZenneBex.Executable.ViewModels
{
	internal sealed class SettingsViewModel : SettingsViewModelBase
	{
		private readonly IUserSettingsService userSettingsService;
		private readonly IProductInstance productInstance;
		private readonly IConfirmationDialogService confirmationDialogService;
		/// <summary>
		/// Pending values that may differ from the stored settings until ApplyChanges writes them.
		/// </summary>
		private bool preventIPLeak;
		private bool localNetworkProtection;

		public SettingsViewModel(IUserSettingsService userSettingsService, IProductInstance productInstance, IConfirmationDialogService confirmationDialogService, IReconnectService reconnectService) : base(reconnectService)
		{
			this.userSettingsService = Check.NotNull(userSettingsService, "userSettingsService");
			this.productInstance = Check.NotNull(productInstance, "productInstance");
			this.confirmationDialogService = Check.NotNull(confirmationDialogService, "confirmationDialogService");
		}

		public System.Windows.Input.ICommand VpnProtocolCommand => new DelegateCommand<UIEventDescription>(delegate (UIEventDescription d)
		{
			TrackUIClickEvent(d);
			NavigateTo<ProtocolsView>();
		});

		public System.Windows.Input.ICommand SplitTunnelingCommand => new DelegateCommand<UIEventDescription>(delegate (UIEventDescription d)
		{
			TrackUIClickEvent(d);
			NavigateTo<SplitTunnelingView>();
		});

		public System.Windows.Input.ICommand VpnSpecialFeaturesCommand => new DelegateCommand<UIEventDescription>(delegate (UIEventDescription d)
		{
			TrackUIClickEvent(d);
			NavigateTo<SpecialFeaturesView>();
		});

		public bool PreventIPLeak
		{
			get
			{
				return preventIPLeak;
			}
			set
			{
				// The async confirmation sets the field and raises PropertyChanged later, so this
				// setter returns before the dialog closes.
				ShowPreventIPLeakConfirmation(value);
			}
		}

		public bool ConnectionRating
		{
			get
			{
				return userSettingsService.ConnectionRating.Value;
			}
			set
			{
				userSettingsService.ConnectionRating.Value = value;
				TrackSettingChange(Vpn.Client.Executable.Tracking.Dictionary.SwitchConnectionRating, value);
			}
		}

		public bool RunOnWindowsLaunch
		{
			get
			{
				return userSettingsService.RunOnWindowsLaunch.Value;
			}
			set
			{
				userSettingsService.RunOnWindowsLaunch.Value = value;
				TrackSettingChange(Vpn.Client.Executable.Tracking.Dictionary.SwitchOnWindowsLaunch, value);
			}
		}

		public bool LocalNetworkProtection
		{
			get
			{
				return localNetworkProtection;
			}
			set
			{
				SetLocalNetworkProtection(value);
			}
		}

		public bool KillSwitch
		{
			get
			{
				return userSettingsService.KillSwitch.Value;
			}
			set
			{
				ShowKillSwitchConfirmation(value);
			}
		}

		public bool AlwaysOnVpn
		{
			get
			{
				// Reads true only when both settings are on, so a mixed stored state shows as off
				// until the toggle writes both.
				return userSettingsService.ReconnectAutomatically.Value && userSettingsService.AutoConnectOnStartup.Value;
			}
			set
			{
				userSettingsService.ReconnectAutomatically.Value = value;
				userSettingsService.AutoConnectOnStartup.Value = value;
				TrackSettingChange(Vpn.Client.Executable.Tracking.Dictionary.SwitchAlwaysOnVpn, value);
			}
		}

		/// <summary>
		/// Set from IsKillSwitchEnabled in OnNavigatedTo.
		/// </summary>
		public bool KillSwitchEnabled { get; set; }

		public string SelectedProtocol => userSettingsService.Protocol.Value;

		public int SplitTunnelingCount => CalculateSplitTunnelingCount();

		private async void ShowPreventIPLeakConfirmation(bool value)
		{
			// A prompt appears only when enabling while RouteDomains is on. Turning the toggle
			// off, or turning it on with routing off, is accepted without one.
			if (!value || !userSettingsService.RouteDomains.Value || await confirmationDialogService.ShowConfirmationDialog(Resources.Settings_PreventIPleak, string.Format(CultureInfo.InvariantCulture, Resources.SplitTunnelingSelection_RouteViaVpnConfirmationFormat, Resources.SplitTunnelingSelection_RouteViaVpn, Resources.Settings_PreventIPleak), GlobalConstants.SettingsProxyConfirmationTitleKey, null, Resources.Dialog_Proceed))
			{
				preventIPLeak = value;
				TrackSettingChange(Vpn.Client.Executable.Tracking.Dictionary.SwitchPreventIpLeak, value);
				RaisePropertyChanged("SplitTunnelingCount");
				CheckIsReconnectRequired();
			}
			// Raised whether or not the change was accepted, so a declined dialog makes the bound
			// toggle re-read the old field value and revert.
			RaisePropertyChanged("PreventIPLeak");
		}

		private void SetLocalNetworkProtection(bool value)
		{
			localNetworkProtection = value;
			TrackSettingChange(Vpn.Client.Executable.Tracking.Dictionary.SwitchLocalNetworkProtection, value);
			RaisePropertyChanged("SplitTunnelingCount");
			CheckIsReconnectRequired();
			RaisePropertyChanged("LocalNetworkProtection");
		}

		protected override void ApplyChanges()
		{
			// Prevent-IP-leak and RouteDomains are never left on together. Enabling the first
			// switches routing off.
			userSettingsService.PreventIPLeaks.Value = preventIPLeak;
			if (preventIPLeak)
			{
				userSettingsService.RouteDomains.Value = false;
			}
			userSettingsService.LocalNetworkProtection.Value = localNetworkProtection;
			// Local network protection turns off both split tunneling modes. Example: with
			// preventIPLeak false and RouteDomains true, the branch below restores prevent-IP-leak
			// from PreventIPLeaksRestore, overriding the pending field. If preventIPLeak was true,
			// RouteDomains is already false and the restore is skipped.
			if (localNetworkProtection)
			{
				if (userSettingsService.RouteDomains.Value)
				{
					preventIPLeak = userSettingsService.PreventIPLeaksRestore.Value;
					userSettingsService.PreventIPLeaks.Value = preventIPLeak;
				}
				userSettingsService.ExcludeDomains.Value = false;
				userSettingsService.RouteDomains.Value = false;
			}
			// The fields now equal the stored values, so IsSelectionChanged reports false.
			CheckIsReconnectRequired();
		}

		/// <summary>
		/// Gives 0 under local network protection. Exclude mode counts excluded domains plus
		/// processes. Example: 2 domains and 1 process marked Excluded give 3. Route mode counts
		/// only while the pending prevent-IP-leak is off.
		/// </summary>
		private int CalculateSplitTunnelingCount()
		{
			if (localNetworkProtection)
			{
				return 0;
			}
			if (userSettingsService.ExcludeDomains.Value)
			{
				return userSettingsService.ExcludedDomainsList.Value.Count((ExcludedDomain x) => x.Excluded) + userSettingsService.ExcludedProcessesList.Value.Count((ExcludedProcess x) => x.Excluded);
			}
			if (userSettingsService.RouteDomains.Value && !preventIPLeak)
			{
				return userSettingsService.RoutedDomainsList.Value.Count((RoutedDomain x) => x.Routed) + userSettingsService.RoutedProcessesList.Value.Count((RoutedProcess x) => x.Routed);
			}
			return 0;
		}

		public override void OnNavigatedTo(NavigationContext navigationContext)
		{
			base.OnNavigatedTo(navigationContext);
			TrackUIViewEvent(Vpn.Client.Executable.Tracking.Dictionary.PlacementSettings);
			// Discards any pending toggle values by reloading them from storage.
			preventIPLeak = userSettingsService.PreventIPLeaks.Value;
			localNetworkProtection = userSettingsService.LocalNetworkProtection.Value;
			IsReconnectDeclined = false;
			CheckIsReconnectRequired();
			RaisePropertyChanged("ConnectionRating");
			RaisePropertyChanged("SplitTunnelingCount");
			RaisePropertyChanged("PreventIPLeak");
			RaisePropertyChanged("AlwaysOnVpn");
			RaisePropertyChanged("RunOnWindowsLaunch");
			KillSwitchEnabled = userSettingsService.IsKillSwitchEnabled;
			RaisePropertyChanged("KillSwitchEnabled");
			RaisePropertyChanged("KillSwitch");
			RaisePropertyChanged("LocalNetworkProtection");
			// Cleared after CheckIsReconnectRequired, so the page always opens with no reconnect
			// flagged, whatever that check set.
			IsReconnectDeclined = false;
			IsReconnectRequired = false;
		}

		protected override void GoBack(UIEventDescription description)
		{
			TrackUIClickEvent(description);
			NavigateTo<MainView>();
		}

		private async void ShowKillSwitchConfirmation(bool value)
		{
			// Disabling the kill switch needs no confirmation. Enabling it shows a dialog whose
			// text includes the product's display name.
			if (!value || await confirmationDialogService.ShowConfirmationDialog(LocalizedResources.KillSwitchDialog_Title, string.Format(CultureInfo.InvariantCulture, LocalizedResources.KillSwitchDialog_Text, productInstance.DisplayName), GlobalConstants.SettingsProxyConfirmationTitleKey, null, null))
			{
				userSettingsService.KillSwitch.Value = value;
				TrackSettingChange(Vpn.Client.Executable.Tracking.Dictionary.SwitchKillSwitch, value);
			}
			RaisePropertyChanged("KillSwitch");
		}

		/// <summary>
		/// The notes hold the new value as lowercase "true" or "false", and the placement is always
		/// the settings page.
		/// </summary>
		private void TrackSettingChange(string d, bool e)
		{
			Vpn.Client.Interface.Tracking.UIEventDescription obj = new Vpn.Client.Interface.Tracking.UIEventDescription
			{
				Action = d,
				Notes = e.ToString().ToLowerInvariant(),
				Placement = Vpn.Client.Executable.Tracking.Dictionary.PlacementSettings
			};
			TrackUIClickEvent(obj);
		}

		/// <summary>
		/// Only the two pending toggles are compared. The other settings are written through at
		/// once and cannot differ here.
		/// </summary>
		protected override bool IsSelectionChanged()
		{
			if (userSettingsService.PreventIPLeaks.Value != preventIPLeak)
			{
				return true;
			}
			if (userSettingsService.LocalNetworkProtection.Value != localNetworkProtection)
			{
				return true;
			}
			return false;
		}
	}
}
