/*
 * Maps each screen or dialog to a fixed string identifier, kept as compile-time constants so every
 * use of a name refers to the same literal. Most values begin with "scn_", while dialog entries
 * begin with "dlg_". Two entries are composite format templates that must be filled in before use.
 */
namespace ZenneBex.Executable.Properties
{
	internal static class ScreenNames
	{
		public const string SignIn = "scn_sign_in";

		public const string SignInPassword = "scn_sign_in_password";

		public const string CheckEmail = "scn_check_email";

		public const string Dashboard = "scn_dashboard";

		public const string Paywall = "scn_paywall";

		public const string Account = "scn_account";

		public const string LocationsCountrySelect = "scn_vl_country_select";

		/// <summary>
		/// Contains a {0} placeholder, so pass it through string.Format first; for example,
		/// string.Format(LocationsCitySelect, "de") yields "scn_vl_city_de_select". If used raw, it
		/// keeps the literal "{0}".
		/// </summary>
		public const string LocationsCitySelect = "scn_vl_city_{0}_select";

		/// <summary>
		/// Uses the "dlg_" prefix, unlike the neighbouring "scn_" screen entries.
		/// </summary>
		public const string Support = "dlg_support";

		public const string Settings = "scn_settings";

		public const string Bundle = "scn_bundle";

		public const string PassWatchIntro = "scn_pw_intro";

		public const string PassWatchActivate = "scn_activate_pw";

		public const string DarkWebScan = "scn_dws_scan_details";

		public const string DarkWebScanHelp = "scn_dws_help";

		public const string DarkWebScanIntro = "scn_dws_intro";

		public const string Domains = "scn_domains";

		public const string Protocols = "scn_vpn_protocol";

		public const string SplitTunneling = "scn_split_tunneling";

		/// <summary>
		/// Also a {0} template that must be formatted like LocationsCitySelect.
		/// </summary>
		public const string SplitTunnelingSelection = "scn_split_tunneling_selection_{0}";

		public const string LocationInfo = "scn_location_info";

		public const string SecuredInfo = "scn_secured_info";

		public const string ConnectionInfo = "scn_connection_info";

		public const string PrivacyPolicyUpdated = "scn_privacy_policy_updated";

		public const string DeleteDomainDialog = "dlg_delete_domain";

		public const string AddDomainDialog = "dlg_add_domain";

		public const string ReconnectDialog = "dlg_reconnect";

		public const string SignOutDialog = "dlg_sign_out";

		public const string VpnFeatures = "scn_vpn_features";
	}
}
