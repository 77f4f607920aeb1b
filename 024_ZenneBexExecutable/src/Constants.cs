using Vpn.Client.Infrastructure.Navigation;
using ZenneBex.Executable.Navigation;
using ZenneBex.Executable.ViewModels.SplitTunneling;

namespace ZenneBex.Executable
{
    /// <summary>
    /// Region and screen names of the launch strategies, and the navigation parameter keys and
    /// patterns of the split-tunnelling screens and domain dialogs.
    /// </summary>
    internal static class Constants
    {
        public const string NAVIGATION_REGION_MAIN = Regions.Main;

        public const string MODULENAME_LOGIN = ViewNames.SignIn;

        public const string MODULENAME_HOMESCREEN = ViewNames.MainView;

        public const string MODULENAME_NOLICENSE = ViewNames.Paywall;

        /// <summary>The screen the launch opens while an update wall is requested.</summary>
        public const string MODULENAME_HOMESCREENSELECTION = ViewNames.UpdateWall;

        public const string MODULENAME_PRIVACYPOLICYUPDATE = ViewNames.PrivacyPolicyUpdate;

        /// <summary>The keys the split-tunnelling selection screen reads.</summary>
        public const string SplitTunnelingSelectionTypeKey = SplitTunnelingSelectionViewModel.SplitTunnelingSelectionTypeKey;

        public const string ViewModelChangeKey = SplitTunnelingSelectionViewModel.SplitTunnelingIsSelectionChangedKey;

        public const string OnTransitionToVpnKey = SplitTunnelingSelectionViewModel.ApplyChangesActionKey;

        /// <summary>The keys the add- and delete-domain dialogs read.</summary>
        public const string DomainKey = "Domain";

        public const string OnApplyDomainKey = "OnApplyDomain";

        /// <summary>
        /// A whole lower-case host name (RFC 1035 and RFC 1123): dotted labels of 1-63 characters,
        /// no hyphen at either end, and a top-level label of 2-63 characters.
        /// </summary>
        public const string DomainPattern = @"^(([a-z0-9]|[a-z0-9][a-z0-9\-]{0,61}[a-z0-9])\.)+([a-z0-9\-]{2,63})$";

        /// <summary>A host name or a URL around it; the host is the group "subdomainOrDomain".</summary>
        public const string URLDomainPattern = @"(?:[a-zA-Z][a-zA-Z0-9+.\-]*://)?(?<subdomainOrDomain>[^/:?#\s]+)(?::[0-9]{1,5})?(?:[/?#]\S*)?";
    }
}
