/*
 * The main window's view model gets six services in its constructor, builds a one-entry language
 * list, and subscribes to two event-aggregator events, so bool-status and toast messages published
 * by other screens land in its bindable flags and toast. Menu labels stay null until
 * LoadMenuItemNames reads each one from the resource manager by key. Menu and back commands both
 * navigate the main content region through the region manager; the back target depends on the
 * source recorded with the last back-button event. AuthenticateToken chains three calls: reading
 * the stored refresh token, refreshing it with the account service, then activating the user.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using DaldaTro.Common.Constants;
using DaldaTro.Interfaces.Common;
using DaldaTro.Interfaces.Services;
using DaldaTro.Models.AVModels;
using DaldaTro.Models.Common;
using DaldaTro.Models.PubSubEvents;
using DaldaTro.ViewModels.Base;
using DaldaTro.ViewModels.Service;

namespace DaldaTro.ViewModels
{
    /// <summary>
    /// View model of the main window. It holds the language, the left menu's labels and the
    /// window-wide flags (scan running, back button, toast) that the screens
    /// publish, and it navigates the main region to the screen a menu item names.
    /// </summary>
    public class DaldaTroViewModel : ValidatableBindableBaseVM<DaldaTroViewModel>
    {
        #region Private Variables

        /// <summary>
        /// Used only in the constructor, to subscribe to the bool-status and toast events.
        /// </summary>
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// The only source of the menu labels, read in LoadMenuItemNames.
        /// </summary>
        private readonly IDaldaTroResourceManager _resourceManager;
        /// <summary>
        /// Used only by AuthenticateToken, together with the login service below.
        /// </summary>
        private readonly IEliteBackend _eliteBackend;
        private readonly IUserLoginService _userLoginService;
        private LanguageEntity _selectedLanguage;
        private bool _isScanningOn;
        private bool _isBackButtonVisible;
        /// <summary>
        /// Written by every IsBackButtonVisible event, whether it shows or hides the button, and
        /// read only by OnBack; it is not bindable.
        /// </summary>
        private string _backButtonSource;
        /// <summary>
        /// Starts as an empty content object rather than null, so bindings to Title and Icon have
        /// an object before the first toast arrives.
        /// </summary>
        private ToastMessageContent _toastMessage = new ToastMessageContent();

        #endregion

        #region Constructor

        /// <summary>
        /// The commands and the selected language are set before the subscriptions, so an event
        /// handled during construction finds them in place.
        /// </summary>
        public DaldaTroViewModel(IBackendCommunicator backendCommunicator, IRegionManager regionManager, IEventAggregator eventAggregator, IDaldaTroResourceManager resourceManager, IEliteBackend eliteBackend, IUserLoginService userLoginService)
        {
            BackendCommunicator = backendCommunicator;
            RegionManager = regionManager;
            _eventAggregator = eventAggregator;
            _resourceManager = resourceManager;
            _eliteBackend = eliteBackend;
            _userLoginService = userLoginService;

            // The command parameter is the view name to open; Navigate ignores a null or empty
            // one.
            NavigateCommand = new DelegateCommand<string>(Navigate);
            BackCommand = new DelegateCommand(OnBack);

            // The languages that the program ships resources for; the first one is applied at start.
            Languages = new ObservableCollection<LanguageEntity>
            {
                new LanguageEntity { Name = "English", Code = "en-US", IndexCode = 0 }
            };
            // Languages holds exactly one entry here, so First cannot throw. This setter calls
            // only SetProperty, so it does not hand the language to the engine; SetAppLanguage
            // does that.
            SelectedLanguage = Languages.First();

            // Prism runs this handler on the publishing thread by default, so a publisher off the
            // UI thread updates the flags from that thread.
            _eventAggregator.GetEvent<BoolStatusEventMessage>().Subscribe(OnBoolStatusEventRecieved);
            // Each toast replaces the whole ToastMessage object with the published one, including
            // a null one if that is published.
            _eventAggregator.GetEvent<ToastContentMessage>().Subscribe(content => ToastMessage = content);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Also used by SetAppLanguage and AuthenticateToken.
        /// </summary>
        public IBackendCommunicator BackendCommunicator { get; }

        public IRegionManager RegionManager { get; }

        public ICommand NavigateCommand { get; }

        public ICommand BackCommand { get; }

        /// <summary>
        /// The list offered for choosing the UI language.
        /// </summary>
        public ObservableCollection<LanguageEntity> Languages { get; }

        public LanguageEntity SelectedLanguage
        {
            get { return _selectedLanguage; }
            set { SetProperty(ref _selectedLanguage, value); }
        }

        /// <summary>
        /// Changed only by ScanningOnStatusUpdate bool events.
        /// </summary>
        public bool IsScanningOn
        {
            get { return _isScanningOn; }
            set { SetProperty(ref _isScanningOn, value); }
        }

        /// <summary>
        /// Changed only by IsBackButtonVisible bool events, which also record the source screen in
        /// _backButtonSource.
        /// </summary>
        public bool IsBackButtonVisible
        {
            get { return _isBackButtonVisible; }
            set { SetProperty(ref _isBackButtonVisible, value); }
        }

        public ToastMessageContent ToastMessage
        {
            get { return _toastMessage; }
            set { SetProperty(ref _toastMessage, value); }
        }

        #region Menu item names

        /// <summary>
        /// Backing fields of the menu labels, null until LoadMenuItemNames runs.
        /// </summary>
        private string _menuHome, _menuScanOptions, _menuScanReport, _menuScanHistory, _menuLiveUpdates, _menuSettings, _menuTools,
            _menuOptions, _menuPrivacy, _menuIdentity, _menuProfile, _menuAbout, _menuHelpCenter, _menuContactSupport;

        public string MenuHome { get => _menuHome; set => SetProperty(ref _menuHome, value); }
        public string MenuScanOptions { get => _menuScanOptions; set => SetProperty(ref _menuScanOptions, value); }
        public string MenuScanReport { get => _menuScanReport; set => SetProperty(ref _menuScanReport, value); }
        public string MenuScanHistory { get => _menuScanHistory; set => SetProperty(ref _menuScanHistory, value); }
        public string MenuLiveUpdates { get => _menuLiveUpdates; set => SetProperty(ref _menuLiveUpdates, value); }
        public string MenuSettings { get => _menuSettings; set => SetProperty(ref _menuSettings, value); }
        public string MenuTools { get => _menuTools; set => SetProperty(ref _menuTools, value); }
        public string MenuOptions { get => _menuOptions; set => SetProperty(ref _menuOptions, value); }
        public string MenuPrivacy { get => _menuPrivacy; set => SetProperty(ref _menuPrivacy, value); }
        public string MenuIdentity { get => _menuIdentity; set => SetProperty(ref _menuIdentity, value); }
        public string MenuProfile { get => _menuProfile; set => SetProperty(ref _menuProfile, value); }
        public string MenuAbout { get => _menuAbout; set => SetProperty(ref _menuAbout, value); }
        public string MenuHelpCenter { get => _menuHelpCenter; set => SetProperty(ref _menuHelpCenter, value); }
        public string MenuContactSupport { get => _menuContactSupport; set => SetProperty(ref _menuContactSupport, value); }

        #endregion

        #endregion

        #region Public Methods

        /// <summary>
        /// The empty body means this view model reports no validation errors of its own.
        /// </summary>
        public override void Validate(string propertyName = "")
        {
        }

        /// <summary>
        /// Reads the left menu's labels again in the current UI language.
        /// </summary>
        public void LoadMenuItemNames()
        {
            // Each assignment goes through a property setter, so a second call after a language
            // change refreshes every bound label.
            MenuHome = _resourceManager.GetResourceValue("LeftSideMenu_MenuItemLabel_DaldaTro");
            MenuScanOptions = _resourceManager.GetResourceValue("LeftSideMenu_MenuItemLabel_ScanOptions");
            MenuScanReport = _resourceManager.GetResourceValue("LeftSideMenu_MenuItemLabel_ScanReport");
            MenuScanHistory = _resourceManager.GetResourceValue("LeftSideMenu_MenuItemLabel_ScanHistory");
            MenuLiveUpdates = _resourceManager.GetResourceValue("LeftSideMenu_MenuItemLabel_LiveUpdates");
            MenuSettings = _resourceManager.GetResourceValue("LeftSideMenu_MenuItemLabel_Settings");
            MenuTools = _resourceManager.GetResourceValue("LeftSideMenu_MenuItemLabel_Tools");
            MenuOptions = _resourceManager.GetResourceValue("LeftSideMenu_MenuItemLabel_Options");
            MenuPrivacy = _resourceManager.GetResourceValue("LeftSideMenu_MenuItemLabel_Privacy");
            MenuIdentity = _resourceManager.GetResourceValue("LeftSideMenu_MenuItemLabel_Identity");
            MenuProfile = _resourceManager.GetResourceValue("LeftSideMenu_MenuItemLabel_Profile");
            MenuAbout = _resourceManager.GetResourceValue("LeftSideMenu_MenuItemLabel_About");
            MenuHelpCenter = _resourceManager.GetResourceValue("LeftSideMenu_MenuItemLabel_HelpCenter");
            MenuContactSupport = _resourceManager.GetResourceValue("LeftSideMenu_MenuItemLabel_ContactSupport");
        }

        /// <summary>
        /// Hands the chosen language to the engine, so its own messages follow the UI.
        /// </summary>
        public void SetAppLanguage(LanguageEntity language)
        {
            // A null language is ignored, and the engine keeps whatever language it had.
            if (language != null)
            {
                BackendCommunicator.SetApplicationLanguage(language);
            }
        }

        /// <summary>
        /// Used by the "AuthorizeToken" start: refreshes the stored registration token with the
        /// account service and stores the new tokens. Returns whether the user is registered.
        /// </summary>
        public bool AuthenticateToken()
        {
            // A missing token or a blank one ends the check as unregistered, without calling the
            // account service.
            var refreshToken = BackendCommunicator.GetRefreshToken();
            if (refreshToken == null || string.IsNullOrWhiteSpace(refreshToken.RefreshToken))
            {
                return false;
            }

            // Item1 is the refresh outcome and Item2 what ActivateUser gets. Because of &&, a
            // failed refresh such as (false, x) returns false without activating the user.
            var result = _eliteBackend.TokenRefresh(refreshToken.RefreshToken);
            return result.Item1 && _userLoginService.ActivateUser(result.Item2);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The scan history has no screen of its own: it is the second tab of the performance screen.
        /// </summary>
        private void Navigate(string viewName)
        {
            // Null and empty names are ignored, but a whitespace-only name is still passed on.
            if (string.IsNullOrEmpty(viewName))
                return;

            // For example, ScanHistoryView opens PerformanceView with TAB = "ScanHistory", which
            // selects its history tab.
            if (viewName == ViewRegionUserControlNames.ScanHistoryView)
            {
                RegionManager.RequestNavigate(ViewRegionNames.MainContentRegion, ViewRegionUserControlNames.PerformanceView,
                    new NavigationParameters { { "TAB", "ScanHistory" } });
                return;
            }
            // Every other name is requested as given.
            RegionManager.RequestNavigate(ViewRegionNames.MainContentRegion, viewName);
        }

        /// <summary>
        /// The back button is shown by the identity activation screen; back leads to the identity screen.
        /// </summary>
        private void OnBack()
        {
            // Any other source, including one left over from an earlier event, leads to the
            // scanning view.
            if (_backButtonSource == ViewRegionUserControlNames.IdentityActivationView)
            {
                RegionManager.RequestNavigate(ViewRegionNames.MainContentRegion, ViewRegionUserControlNames.IdentityView);
            }
            else
            {
                RegionManager.RequestNavigate(ViewRegionNames.MainContentRegion, ViewRegionUserControlNames.ScanningView);
            }
        }

        private void OnBoolStatusEventRecieved(BoolStatusEvent boolStatusEvent)
        {
            // Events with any other name are ignored.
            switch (boolStatusEvent.EventName)
            {
                case BoolEventConstants.ScanningOnStatusUpdate:
                    IsScanningOn = boolStatusEvent.EventValue;
                    break;
                case BoolEventConstants.IsBackButtonVisible:
                    IsBackButtonVisible = boolStatusEvent.EventValue;
                    // Data is converted to a string and compared with view names in OnBack.
                    _backButtonSource = Convert.ToString(boolStatusEvent.Data);
                    break;
            }
        }

        #endregion
    }
}
