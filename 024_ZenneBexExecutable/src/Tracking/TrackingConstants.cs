/*
 * Groups tracking names, a log format and dialog parameter keys into small static classes across
 * two namespaces. Several values are aliases of constants defined elsewhere (ScreenNames and the
 * confirmation dialog's keys), so they are fixed at compile time and stay equal to their sources.
 */
using ZenneBex.Executable.Properties;
using Vpn.Client.Interface.ViewModels.Dialogs;

namespace ZenneBex.Executable
{
    /// <summary>Tracked actions and states of the excluded-domains screen.</summary>
    internal static class Strings
    {
        /// <summary>
        /// Both switch actions are sent with one of the two state values below.
        /// </summary>
        public const string UIAction_Switch = "switch";

        public const string UIAction_SwitchDomain = "switch_domain";

        public const string UIState_Active = "active";

        public const string UIState_Inactive = "inactive";
    }

    /// <summary>Tracked actions of the split-tunnelling selection screen.</summary>
    internal static class UIEventAction
    {
        public const string AppsToggle = "apps_toggle";

        public const string ExclusionModalOpen = "exclusion_modal_open";

        public const string ExclusionOtherAppsWarningModalOpen = "exclusion_other_apps_warning_modal_open";

        public const string ExclusionOtherAppsWarningModalNotNow = "exclusion_other_apps_warning_modal_not_now";

        public const string ExclusionIndividualAppToggle = "exclusion_individual_app_toggle";

        public const string ExclusionIndividualAppRemove = "exclusion_individual_app_remove";

        public const string ExclusionRemoveModalClose = "exclusion_remove_modal_close";
    }

    /// <summary>Tracked views of the sign-in screens.</summary>
    internal static class UITrackerView
    {
        /// <summary>
        /// Aliases of the screen names, so tracking and navigation use the same strings.
        /// </summary>
        public const string SignIn = ScreenNames.SignIn;

        public const string SignInPassword = ScreenNames.SignInPassword;
    }

    internal static class TrackingValues
    {
        internal static class App
        {
            /// <summary>
            /// The home view is tracked under the dashboard's screen name.
            /// </summary>
            public const string HomeView = ScreenNames.Dashboard;
        }
    }

    /// <summary>Log message formats.</summary>
    internal static class StringValues
    {
        /// <summary>
        /// Has one placeholder: string.Format with "settings" gives "Failed to save settings.".
        /// </summary>
        public const string ActionSaveFailed = "Failed to save {0}.";
    }

    /// <summary>
    /// Holds the value ScreenNames.Settings, the same value as Dictionary.PlacementSettings below.
    /// </summary>
    internal static class GlobalConstants
    {
        /// <summary>Placement of the confirmations shown from the settings screen.</summary>
        public const string SettingsProxyConfirmationTitleKey = ScreenNames.Settings;
    }

    /// <summary>The parameter keys the confirmation dialog reads.</summary>
    internal static class ConfirmationDialogConstants
    {
        /// <summary>
        /// Each key aliases the dialog view model's own constant, so callers and the dialog always
        /// agree on the parameter names.
        /// </summary>
        public const string DialogTitle = ConfirmationDialogViewModel.TitleParameterKey;

        public const string DialogText = ConfirmationDialogViewModel.TextParameterKey;

        public const string PlacementKey = ConfirmationDialogViewModel.PlacementKey;

        /// <summary>
        /// The key under which the caller passes the completion source the dialog reports its
        /// result through.
        /// </summary>
        public const string BooleanSource = ConfirmationDialogViewModel.ResultTaskCompletionSourceKey;

        public const string CancelLabel = ConfirmationDialogViewModel.CancelLabelParameterKey;

        public const string ConfirmLabel = ConfirmationDialogViewModel.ConfirmLabelParameterKey;
    }
}

namespace Vpn.Client.Executable.Tracking
{
    /// <summary>Tracked actions and placement of the settings screen.</summary>
    internal static class Dictionary
    {
        /// <summary>
        /// Equal to GlobalConstants.SettingsProxyConfirmationTitleKey, since both come from
        /// ScreenNames.Settings.
        /// </summary>
        public const string PlacementSettings = ZenneBex.Executable.Properties.ScreenNames.Settings;

        /// <summary>
        /// One action name for each toggle on the settings screen.
        /// </summary>
        public const string SwitchAlwaysOnVpn = "switch_always_on_vpn";

        public const string SwitchConnectionRating = "switch_connection_rating";

        public const string SwitchKillSwitch = "switch_kill_switch";

        public const string SwitchLocalNetworkProtection = "switch_local_network_protection";

        public const string SwitchOnWindowsLaunch = "switch_on_windows_launch";

        public const string SwitchPreventIpLeak = "switch_prevent_ip_leak";
    }
}
