/*
 * Drives a settings page where the user turns domain exclusion on or off and keeps a list of
 * domains, each with its own on/off switch. The view model loads the saved switch and list when
 * the page is shown and writes them back when the page is left or the user reconnects. Input typed
 * into the add box is checked through IDataErrorInfo, and errors appear only after an add attempt.
 * After each edit, the apply button's visibility is recomputed by comparing the effective
 * exclusions with the saved ones while connected.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using System.Text.RegularExpressions;
using ZenneBex.Executable.Navigation;
using ZenneBex.Executable.Properties;
using ZenneBex.Executable.Views;
using ZenneBex.Executable.Views.Dialogs;
using Foundation.Annotations;
using Prism.Commands;
using Vpn.Client.Interface.Common;
using Vpn.Client.Interface.Tracking;
using Vpn.Client.Services.Connection;
using Vpn.Client.Services.UserSettings;
using Prism.Regions;
using Unity;
using Foundation.Rpc.Client;
using Foundation.Common.Data;
using System.Threading.Tasks;

namespace ZenneBex.Executable.ViewModels
{
    internal sealed class ExcludeDomainsViewModel : SelnerexViewModelBase, IDataErrorInfo
    {
        #region Private fields

        private static readonly Regex DomainValidationTemplate = new Regex(@"^(([a-zA-Z0-9]|[a-zA-Z0-9][a-zA-Z0-9\-]{0,61}[a-zA-Z0-9])[.]){1,}([A-Za-z0-9-]{2,63})$"); // RFC 1035 and RFC 1123 with 2-63 character restrictions at the TLD
        /// <summary>
        /// Loose first check that accepts either a dotted name ending in a letter-only label (or an
        /// xn-- label) or four dot-separated groups of one to three digits.
        /// </summary>
        private static readonly Regex ExtractedDomainValidationTemplate = new Regex(@"((?:\b(?:[a-zA-Z0-9-]+\.)+(?:xn--[a-zA-Z0-9-]{10,}|[a-z]{2,24}))|(?:(?:[0-9]{1,3}\.){3}[0-9]{1,3}))");

        /// <summary>
        /// Key under which the delete dialog receives the removal callback.
        /// </summary>
        private const string ActionCallback = Constants.OnApplyDomainKey;

        /// <summary>
        /// Used by IsSettingsDirty so that saved and on-screen entries differing only in letter
        /// case count as equal.
        /// </summary>
        private static readonly IEqualityComparer<ExcludedDomain> ExcludeDomainComparer = new ExcludedDomainComparer();

        private string _Domain;
        private bool _ShowErrors;
        private ObservableCollection<ExcludeDomainItem> _Domains;
        private bool _ExcludeDomains;
        private bool _IsApplyButtonVisible;
        private bool _IsAddDomainVisible;

        #endregion

        #region Properties

        public bool ExcludeDomains
        {
            get => _ExcludeDomains;
            set => SetProperty(ref _ExcludeDomains, value);
        }

        public string Domain
        {
            get => _Domain;
            // Errors are switched off before SetProperty raises its change notification, so a
            // binding that re-reads the indexer while the user types shows no error until the next
            // add attempt.
            set
            {
                _ShowErrors = false;
                SetProperty(ref _Domain, value);
            }
        }

        public ObservableCollection<ExcludeDomainItem> Domains
        {
            get => _Domains;
            set => SetProperty(ref _Domains, value);
        }

        public bool IsApplyButtonVisible
        {
            get => _IsApplyButtonVisible;
            set => SetProperty(ref _IsApplyButtonVisible, value);
        }

        public bool IsAddDomainVisible
        {
            get => _IsAddDomainVisible;
            set => SetProperty(ref _IsAddDomainVisible, value);
        }

        public ICommand ExcludeDomainsCommand => new DelegateCommand(OnExcludeDomains);
        public ICommand AddDomainCommand => new DelegateCommand<UIEventDescription>(OnAddDomain);
        public ICommand BeginAddDomainCommand => new DelegateCommand<UIEventDescription>(OnBeginAddDomain);
        public ICommand CancelAddDomainCommand => new DelegateCommand<UIEventDescription>(OnCancelAddDomain);
        public ICommand ReconnectCommand => new DelegateCommand<UIEventDescription>(OnReconnect);

        public string Error => null;

        [Dependency]
        internal IUserSettingsService UserSettingsService { get; set; }

        [Dependency]
        internal IReconnectService ReconnectService { get; set; }

        /// <summary>
        /// IDataErrorInfo lookup; it returns a message only for Domain and only while _ShowErrors
        /// is set. The extraction check runs before the format check, and an entry that passes both
        /// but equals an existing item ignoring case, such as "Example.com" against "example.com",
        /// yields the duplicate message.
        /// </summary>
        public string this[string name]
        {
            get
            {
                string error = null;
                if (string.Equals(name, nameof(Domain), StringComparison.Ordinal) && _ShowErrors)
                {
                    if (!TryExtractDomain(Domain, out string extractedDomain) || !ValidateDomain(extractedDomain))
                    {
                        error = LocalizedResources.ExcludeDomains_InvalidDomainMessage;
                    }
                    else if (Domains.FirstOrDefault(x => string.Equals(x.Domain, extractedDomain, StringComparison.OrdinalIgnoreCase)) != null)
                    {
                        error = LocalizedResources.ExcludeDomains_DomainAlreadyExists;
                    }
                }
                return error;
            }
        }

        #endregion

        #region Private Methods

        private static bool ValidateDomain(string domain)
        {
            if (string.IsNullOrWhiteSpace(domain))
            {
                return false;
            }

            // Lower-casing keeps the regex check case-insensitive.
            domain = domain.ToLowerInvariant();

            Match match = DomainValidationTemplate.Match(domain);
            return match.Success && match.Length == domain.Length;
        }

        private static bool TryExtractDomain(string domain, out string extractedDomain)
        {
            if (string.IsNullOrEmpty(domain))
            {
                extractedDomain = default;
                return false;
            }

            Match match = ExtractedDomainValidationTemplate.Match(domain);
            if (!match.Success || match.Length != domain.Length)
            {
                extractedDomain = default;
                return false;
            }

            // Group 0 is the whole match, which the length check has made equal to the input.
            extractedDomain = match.Groups["0"].Value;
            return true;
        }

        private async void OnReconnect(UIEventDescription description)
        {
            NavigateTo<MainView>("");
            await LoadViewModelDataAsync(description);
        }

        private void OnBeginAddDomain(UIEventDescription description)
        {
            // Clearing Domain also resets _ShowErrors through its setter, so the add box opens
            // without a stale error.
            Domain = null;
            IsAddDomainVisible = true;
            TrackUIClickEvent(description);
        }

        private void OnCancelAddDomain(UIEventDescription description)
        {
            Domain = null;
            IsAddDomainVisible = false;
            TrackUIClickEvent(description);
        }

        private void OnExcludeDomains()
        {
            TrackClickEvent(Strings.UIAction_Switch, ExcludeDomains);
            InitializeSetButtonVisibility();
        }

        private void OnAddDomain(UIEventDescription description)
        {
            // Raising the change makes bindings re-read the indexer with errors now enabled; the
            // indexer is then called again here, and null means the entry is valid and not a
            // duplicate.
            _ShowErrors = true;
            RaisePropertyChanged(nameof(Domain));
            if (this[nameof(Domain)] == null && TryExtractDomain(Domain, out string extractedDomain))
            {
                TrackUIClickEvent(description);
                Domains.Add(new ExcludeDomainItem(new ExcludedDomain { Domain = extractedDomain, Excluded = true }, OnDomainEnabledChange, OnDeleteDomain));
                // Setting Domain also turns errors off again, so the emptied box shows no message.
                Domain = string.Empty;
                IsAddDomainVisible = false;
                InitializeSetButtonVisibility();
            }
        }

        private void OnDomainEnabledChange(ExcludeDomainItem item)
        {
            TrackClickEvent(Strings.UIAction_SwitchDomain, item.IsEnabled, notesIfTrue: Strings.UIState_Active, notesIfFalse: Strings.UIState_Inactive);
            InitializeSetButtonVisibility();
        }

        /// <summary>
        /// The item is not removed here; removal and the button refresh run only if the dialog
        /// invokes the callback passed under ActionCallback.
        /// </summary>
        private void OnDeleteDomain(ExcludeDomainItem item)
        {
            NavigationParameters parameters = new NavigationParameters();
            parameters.Add(nameof(item.Domain), item.Domain);
            parameters.Add(ActionCallback, new Action<UIEventDescription>(description =>
            {
                Domains.Remove(item);
                InitializeSetButtonVisibility();
            }));
            DialogService.Show<DeleteDomainDialog>(parameters);

            IUIClickEvent trackEvent = DataContract.Create<IUIClickEvent>();
            trackEvent.Placement = ViewNames.MainView;
            trackEvent.Action = Strings.UIAction_SwitchDomain;
            trackEvent.Notes = ActionCallback;
            EventTracker.Track(trackEvent);
        }

        private void OnConnectionStateChanged(object sender, EventArgs e)
        {
            InitializeSetButtonVisibility();
        }

        /// <summary>
        /// Writes settings before reconnecting, so the reconnect uses the updated list; a
        /// ServiceCommunicationException is turned into an error alert instead of leaving the
        /// method.
        /// </summary>
        private async Task LoadViewModelDataAsync(UIEventDescription description)
        {
            TrackUIClickEvent(description);
            SaveSettings();
            if (ReconnectService.CanReconnect) // Reconnect, if connection can be established at this time
            {
                try
                {
                    await ReconnectService.ReconnectAsync();
                }
                catch (ServiceCommunicationException)
                {
                    AlertService.ShowError(LocalizedResources.Connection_CantConnect, ViewNames.MainView);
                }
            }
        }

        /// <summary>
        /// Stores every item, including disabled ones, so their switches survive a reload;
        /// afterwards the comparison in IsSettingsDirty finds no difference and the apply button is
        /// hidden.
        /// </summary>
        private void SaveSettings()
        {
            UserSettingsService.ExcludeDomains.Value = ExcludeDomains;
            UserSettingsService.ExcludedDomainsList.Value = Domains.Select(x => x.ToDomain()).ToArray();
            InitializeSetButtonVisibility();
        }

        private void TrackClickEvent(string action, bool value, string notesIfTrue = "true", string notesIfFalse = "false")
        {
            IUIClickEvent trackEvent = DataContract.Create<IUIClickEvent>();
            trackEvent.Placement = ViewNames.MainView;
            trackEvent.Action = action;
            trackEvent.Notes = value ? notesIfTrue : notesIfFalse;
            EventTracker.Track(trackEvent);
        }

        /// <summary>
        /// Compares only entries that actually take effect: when the master switch is off, that
        /// side is empty. Example: saved switch off and on-screen switch off give two empty
        /// sequences, so the state is not dirty however the list was edited. Both sides are sorted
        /// by domain so that order changes alone do not count.
        /// </summary>
        private bool IsSettingsDirty()
        {
            var savedExcludedDomainList = UserSettingsService.ExcludedDomainsList.Value.Where(x => x.Excluded && UserSettingsService.ExcludeDomains.Value).OrderBy(x => x.Domain);
            var observedExcludedDomainList = Domains.Where(x => x.IsEnabled && ExcludeDomains).Select(x => x.ToDomain()).OrderBy(x => x.Domain);
            return !savedExcludedDomainList.SequenceEqual(observedExcludedDomainList, ExcludeDomainComparer);
        }

        private void InitializeSetButtonVisibility()
        {
            // The apply button is shown only while connected and only when the effective
            // exclusions differ from the saved ones.
            IsApplyButtonVisible = ConnectionStateInfo.State == ConnectionState.Connected && IsSettingsDirty();
        }

        #endregion

        #region Overridden Methods

        /// <summary>
        /// Domains has to be rebuilt before InitializeSetButtonVisibility runs, because
        /// IsSettingsDirty enumerates it. The StateChanged subscription made here is removed in
        /// OnNavigatedFrom.
        /// </summary>
        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            base.OnNavigatedTo(navigationContext);
            TrackUIViewEvent(ViewNames.MainView);
            ExcludeDomains = UserSettingsService.ExcludeDomains.Value;
            Domain = string.Empty;
            Domains = new ObservableCollection<ExcludeDomainItem>(UserSettingsService.ExcludedDomainsList.Value.Select(d => new ExcludeDomainItem(d, OnDomainEnabledChange, OnDeleteDomain)));
            ConnectionStateInfo.StateChanged += OnConnectionStateChanged;
            InitializeSetButtonVisibility();
        }

        /// <summary>
        /// Saves on leaving, so list edits persist even without a reconnect.
        /// </summary>
        public override void OnNavigatedFrom(NavigationContext navigationContext)
        {
            base.OnNavigatedFrom(navigationContext);
            SaveSettings();
            ConnectionStateInfo.StateChanged -= OnConnectionStateChanged;
        }

        #endregion

        #region Nested Types

        /// <summary>
        /// Two entries are equal when their domains match ignoring case and their Excluded flags
        /// agree.
        /// </summary>
        private class ExcludedDomainComparer : IEqualityComparer<ExcludedDomain>
        {
            public bool Equals(ExcludedDomain x, ExcludedDomain y)
            {
                Check.NotNull(x, nameof(x));
                Check.NotNull(y, nameof(y));
                return string.Equals(x.Domain, y.Domain, StringComparison.OrdinalIgnoreCase) && x.Excluded == y.Excluded;
            }

            public int GetHashCode(ExcludedDomain obj)
            {
                if (obj == null)
                {
                    return 0;
                }

                // The hash ignores case, in step with Equals, so "A.com" and "a.com" hash alike; a
                // null domain hashes like an empty one.
                return (StringComparer.OrdinalIgnoreCase.GetHashCode(obj.Domain ?? string.Empty) * 397) ^ obj.Excluded.GetHashCode();
            }
        }

        #endregion
    }
}
