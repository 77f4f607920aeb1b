/*
 * Backs a dialog where the user types a website domain, with errors reported through
 * IDataErrorInfo only after an add attempt has turned validation on. On navigation the dialog
 * clears its input, keeps the callback to run on success, and picks a disclaimer text from the
 * selection type it was given. Add turns validation on and refreshes the Domain binding so the
 * indexer runs. If the text parses, Add hands the extracted domain to the callback and closes the
 * dialog.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Input;
using Prism.Commands;
using Prism.Regions;
using Vpn.Client.Interface.Tracking;
using Vpn.Client.Interface.ViewModels.SplitTunneling;
using ZenneBex.Executable.Properties;

namespace ZenneBex.Executable.ViewModels.Dialogs
{
	internal sealed class AddDomainDialogViewModel : DialogViewModel, System.ComponentModel.IDataErrorInfo
    {
        private static readonly Regex DomainRegex = new Regex(Constants.DomainPattern);
        private static readonly Regex UrlRegex = new Regex(Constants.URLDomainPattern);
		/// <summary>
		/// A new command object is built each time this property is read.
		/// </summary>
		public ICommand AddCommand => new DelegateCommand<UIEventDescription>(Add);

        private string domain;
        /// <summary>
        /// Set by Add and cleared by every edit, so errors show only between an add attempt and the
        /// next change to the text.
        /// </summary>
        private bool holdsInvalidContent;
        private Action<UIEventDescription> onApplyDomain;

        public string Domain
        {
            get => domain;
            set
            {
                // Editing turns validation off, so the indexer returns null for the new text until
                // Add is pressed again.
                holdsInvalidContent = false;
                SetProperty(ref domain, value);
            }
        }

		public string Disclaimer { get; private set; }

        // IDataErrorInfo

        public string Error { get; } = null;

        public string this[string name]
        {
            get
            {
                string result = null;
                // Only Domain is checked, and only while validation is on; any other name, or
                // validation off, yields null, which means no error.
                if (name == nameof(Domain) && holdsInvalidContent)
                {
                    string parsedDomain;
                    // The whole input must first match the URL pattern, and the captured domain
                    // part must then fully match the domain pattern.
                    if (!TryParseDomain(Domain, out parsedDomain) ||
                        !IsValidDomain(parsedDomain))
                    {
                        result = Resources.SplitTunnelingSelection_InvalidDomain;
                    }
                }
                return result;
            }
        }

        private static bool IsValidDomain(string domain)
        {
            if (string.IsNullOrWhiteSpace(domain))
            {
                return false;
            }

            // Input is lowercased before matching, and the match must span the entire string, so a
            // valid prefix followed by other text fails.
            domain = domain.ToLowerInvariant();
            var m = DomainRegex.Match(domain);
            return m.Success && m.Length == domain.Length;
        }

        private static bool TryParseDomain(string domain, out string parsedDomain)
        {
            if (string.IsNullOrEmpty(domain))
            {
                parsedDomain = null;
                return false;
            }
            var m = UrlRegex.Match(domain);
            if (!m.Success || m.Length != domain.Length)
            {
                parsedDomain = null;
                return false;
            }
            // The named group is returned, not the full input, so what gets added can be shorter
            // than what was typed.
            parsedDomain = m.Groups["subdomainOrDomain"].Value;
            return true;
        }

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            base.OnNavigatedTo(navigationContext);
            TrackUIViewEvent(nameof(AddDomainDialogViewModel));

            Domain = string.Empty;
            // The as cast yields null when the parameter is missing or of another type.
            onApplyDomain = navigationContext.Parameters[Constants.OnApplyDomainKey] as Action<UIEventDescription>;
            // Only BypassVpn picks the bypass disclaimer; every other selection type gets the
            // route disclaimer.
            Disclaimer = (SplitTunnelingSelectionType)navigationContext.Parameters[Constants.SplitTunnelingSelectionTypeKey] == SplitTunnelingSelectionType.BypassVpn ?
                Resources.SplitTunnelingSelection_AddWebsiteDialog_BypassDisclaimer :
                Resources.SplitTunnelingSelection_AddWebsiteDialog_RouteDisclaimer;

            // Disclaimer has a plain private setter, so its change is announced here.
            RaisePropertyChanged(nameof(Disclaimer));
        }

        private void Add(UIEventDescription description)
        {
            // Turning validation on and then raising Domain makes the view query the indexer again
            // and show the error if the text is invalid.
            holdsInvalidContent = true;
            RaisePropertyChanged(nameof(Domain));

			// The indexer repeats the validation, and TryParseDomain runs again only to get the
			// parsed value to pass on.
			if (this[nameof(Domain)] == null && TryParseDomain(Domain, out var parsedDomain))
            {
                description.Parameter = parsedDomain;
                TrackUIClickEvent(description);
                onApplyDomain(description);
                DismissDialog(description);
            }
        }
    }
}
