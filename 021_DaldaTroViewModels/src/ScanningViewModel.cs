/*
 * Backs a scanning screen whose commands act only for a logged-in user. Each command asks the
 * backend whether the user is logged in and stores the answer in the shared
 * Utility.IsUserLoggedIn. It then either shows an error toast or asks Prism to navigate
 * MainContentRegion to another view. A status event published through the event aggregator keeps
 * ScanStatus current. The VPN command builds a deeplink from the device hash and a refresh token,
 * launches it through the shell, and keeps IsOpeningSelnerexVpn true for five seconds afterwards.
 * On the first view load the view model checks the login and creates an account if there is none.
 */
using Prism.Commands;
using Prism.Common;
using Prism.Events;
using Prism.Regions;
using System;
using System.Diagnostics;
using System.IdentityModel.Tokens.Jwt;
using System.Threading.Tasks;
using System.Windows.Input;
using DaldaTro.Common;
using DaldaTro.Interfaces.Common;
using DaldaTro.Interfaces.Services;
using DaldaTro.Interfaces.ViewModels;
using DaldaTro.Models.AVModels;
using DaldaTro.Models.Common;
using DaldaTro.Models.PubSubEvents;
using DaldaTro.ViewModels.Base;
using DaldaTro.ViewModels.Service;

namespace DaldaTro.ViewModels
{
    public class ScanningViewModel : ValidatableBindableBaseVM<ScanningViewModel>, IScanningViewModel, INavigationAware
    {
        #region Private Properties

        private IBackendCommunicator _backendCommunicator;
        private IEventAggregator _eventAggregator;
        private IRegionManager _regionManager;
        private ICommonPopupDialogFactory _commonPopupDialogFactory;
        private IDaldaTroResourceManager _resourceManager;
        private readonly IEliteBackend _eliteBackend;
        private readonly IUserLoginService _userLoginService;
        private bool isOpeningSelnerexVpn;
        #endregion

        #region Propeties

        public ICommand StartScanninngCommand { get; private set; }
        public ICommand ScanHistoryCommand { get; private set; }
        public ICommand LiveUpdateCommand { get; private set; }
        /// <summary>
        /// Set through SetProperty so bound controls are notified. OpenSelnerexVpn sets it true
        /// while launching and clears it five seconds later.
        /// </summary>
        public bool IsOpeningSelnerexVpn
        {
            get => isOpeningSelnerexVpn;
            set => SetProperty(ref isOpeningSelnerexVpn, value);
        }
        #endregion

        #region Private Variables
        private ScanStatus _scanStatus;
        private DelegateCommand openSelnerexVpnCommand;
        private DelegateCommand scanReportCommand;
        /// <summary>
        /// Static, so every instance shares it. GetURI appends two path segments to it.
        /// </summary>
        private static string _baseURL = "ultravpn://ks-vpn";
        /// <summary>
        /// Cleared at the start of the first OnViewLoaded, so the login check and account creation
        /// happen at most once per instance, even when that first check fails.
        /// </summary>
        private bool _isFirstTime = true;

        #endregion

        #region Public Properties

        public ScanStatus ScanStatus
        {
            get { return _scanStatus; }
            set { SetProperty(ref _scanStatus, value); }
        }

        /// <summary>
        /// Created on first read and cached, so every later read returns the same command instance.
        /// </summary>
        public ICommand OpenSelnerexVpnCommand
        {
            get
            {
                if (openSelnerexVpnCommand == null)
                    openSelnerexVpnCommand = new DelegateCommand(OpenSelnerexVpn);
                return openSelnerexVpnCommand;
            }
        }

        public ICommand ScanReportCommand
        {
            get
            {
                if (scanReportCommand == null)
                    scanReportCommand = new DelegateCommand(ScanReport);
                return scanReportCommand;
            }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Dependency injected constructor, having all the required injecteble dependencies.
        /// </summary>
        //Main Constructor
        public ScanningViewModel(IBackendCommunicator backendCommunicator, IEventAggregator eventAggregator, IRegionManager regionManager, ICommonPopupDialogFactory commonPopupDialogFactory, IDaldaTroResourceManager resourceManager, IEliteBackend eliteBackend, IUserLoginService userLoginService)
        {
            //Injecteded backendCommunicator
            _backendCommunicator = backendCommunicator;
            _eventAggregator = eventAggregator;
            _regionManager = regionManager;
            _commonPopupDialogFactory = commonPopupDialogFactory;
            _resourceManager = resourceManager;
            _eliteBackend = eliteBackend;
            _userLoginService = userLoginService;
            IsOpeningSelnerexVpn = false;
            // Runs last because Initialize subscribes through _eventAggregator, which must already
            // be assigned.
            Initialize();
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Empty, so this view model reports no validation errors for any property.
        /// </summary>
        public override void Validate(string propertyName = "")
        {       

        }

        /// <summary>
        /// Declared async void, so an exception not caught here would reach the UI context.
        /// TryGetLoginStatus handles a failing login query, but an exception from CreateAccount is
        /// not caught here.
        /// </summary>
        public async void OnViewLoaded()
        {

            // Check login
            if (_isFirstTime)
            {
                _isFirstTime = false;                
                // When the query fails, an error toast has already been shown, so no account
                // creation is attempted.
                if (!TryGetLoginStatus())
                {
                    return;
                }

                if (!Utility.IsUserLoggedIn)
                {
                    // Only reached when the backend reports no logged-in user.
                    await _userLoginService.CreateAccount();                    
                }
            }
        }
        #endregion

        #region Private methods

        private void Initialize()
        {
            StartScanninngCommand = new DelegateCommand(StartScanninng);
            ScanHistoryCommand = new DelegateCommand(ScanHistoryData);
            LiveUpdateCommand = new DelegateCommand(LiveUpdateData);
            // Any publisher of ScanningStatusEventMessage updates ScanStatus through
            // OnScanningStatusChanged.
            _eventAggregator.GetEvent<ScanningStatusEventMessage>().Subscribe(OnScanningStatusChanged);
        }

        /// <summary>
        /// Refreshes the login flag and, for a logged-out user, shows a validation toast and does
        /// not navigate. Any exception from the backend or navigation becomes an error toast
        /// carrying its message.
        /// </summary>
        private void StartScanninng()
        {
            try
            {
                GetLoginStatus();
                if (!Utility.IsUserLoggedIn)
                {
                    _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Validation"), _resourceManager.GetResourceValue("Generic_Error_UserNotLoggedIn"), NotificationIcon.Error);
                    return;
                }
                else {
                    
                    // Set before the navigation request, so the flag is already true when
                    // UCQuickScan is requested.
                    Utility.ISQuickScan = true;
                    
                }
                _regionManager.RequestNavigate("MainContentRegion", "UCQuickScan");
            }
            catch (Exception ex)
            {
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), ex.Message, NotificationIcon.Error);
                
            }
        }
        private void OnScanningStatusChanged(ScanStatusUIEntity entity)
        {
            // Reads entity.Status directly, so a null entity throws here.
            ScanStatus = entity.Status;
        }

        private void ScanHistoryData()
        {
            try
            {
                GetLoginStatus();
                if (!Utility.IsUserLoggedIn)
                {
                    _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Validation"), _resourceManager.GetResourceValue("Generic_Error_UserNotLoggedIn"), NotificationIcon.Error);
                    return;
                }
                // The pair TAB = ScanHistory travels with the navigation request to UCPerformance.
                NavigationParameters parameter = new NavigationParameters() { { "TAB", "ScanHistory" } };
                _regionManager.RequestNavigate("MainContentRegion", "UCPerformance", parameter);
            }
            catch (Exception ex)
            {
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), ex.Message, NotificationIcon.Error);
                
            }
        }

        private void LiveUpdateData()
        {
            try
            {
                GetLoginStatus();
                if (!Utility.IsUserLoggedIn)
                {
                    _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Validation"), _resourceManager.GetResourceValue("Generic_Error_UserNotLoggedIn"), NotificationIcon.Error);
                    return;
                }
                _regionManager.RequestNavigate("MainContentRegion", "UCLiveUpdate");
            }
            catch (Exception ex)
            {
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), ex.Message, NotificationIcon.Error);
                
            }
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {


        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true tells Prism to reuse this instance for navigation to its view instead
            // of creating a new one, so fields such as _isFirstTime persist across visits.
            return true;
        }
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {

        }

        private void GetLoginStatus()
        {
            // Overwrites the shared flag with the backend's answer each time. Exceptions are not
            // caught here, so every caller wraps this call.
            Utility.IsUserLoggedIn = _backendCommunicator.IsUserLoggedIn();
        }

        /// <summary>
        /// For the async void handlers: a failing login query is shown as an error toast and gives
        /// false, instead of escaping to the UI context.
        /// </summary>
        private bool TryGetLoginStatus()
        {
            try
            {
                GetLoginStatus();
                return true;
            }
            catch (Exception ex)
            {
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), ex.Message, NotificationIcon.Error);
                return false;
            }
        }

        private void ActivateDeeplink(Object deeplinkURI)
        {
            // Convert.ToString turns the object returned by GetURI back into a string.
            var processInfo = new ProcessStartInfo { FileName = Convert.ToString(deeplinkURI) };

            // With shell execution, the operating system hands the URI to the handler registered
            // for its scheme instead of treating it as an executable path.
            processInfo.UseShellExecute = true;

            var process = new Process { StartInfo = processInfo };
            process.Start();
        }
        private object GetURI(string deviceHash, string refreshToken)
        {
            return _baseURL + "/" + deviceHash + "/" + refreshToken;
        }

        /// <summary>
        /// The first check runs outside the try, so a failing query is reported by
        /// TryGetLoginStatus and the finally block never runs.
        /// </summary>
        private async void OpenSelnerexVpn()
        {
            if (!TryGetLoginStatus())
            {
                return;
            }
            if (!Utility.IsUserLoggedIn)
            {
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Validation"), _resourceManager.GetResourceValue("Generic_Error_UserNotLoggedIn"), NotificationIcon.Error);
                return;
            }
        
            try
            {
                // Checked again inside the try, so IsOpeningSelnerexVpn is set only after a fresh
                // positive answer.
                GetLoginStatus();
                if (!Utility.IsUserLoggedIn)
                {
                    _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Validation"), _resourceManager.GetResourceValue("Generic_Error_UserNotLoggedIn"), NotificationIcon.Error);
                    // Returning here leaves IsOpeningSelnerexVpn unchanged by this call, so when
                    // it is false the finally block skips the delay.
                    return;
                }
                else
                {
                    // Set before the token request, so the bound UI shows the opening state while
                    // the token is fetched and the link is launched.
                    IsOpeningSelnerexVpn = true;                      
                }
                var refreshTokenModel = _backendCommunicator.GetRefreshToken();
                // With no model, or a blank token, nothing is launched and no toast is shown, but
                // the flag is still cleared after the delay.
                if (refreshTokenModel != null && !string.IsNullOrWhiteSpace(refreshTokenModel.RefreshToken))
                {
                    var deeplinkURI = GetURI(_eliteBackend.DeviceHash(), refreshTokenModel.RefreshToken);
                    ActivateDeeplink(deeplinkURI);
                }

            }
            catch
            {
                // Catches failures from the token request, the device hash and the process start
                // alike. All of them show the same deeplink-failure toast, titled with the
                // not-logged-in resource.
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_UserNotLoggedIn"), _resourceManager.GetResourceValue("Generic_Error_DeeplinkActivationFailure"), NotificationIcon.Error);
            }
            finally
            {
                if (IsOpeningSelnerexVpn)
                {
                    // Awaited in finally, so the flag is cleared five seconds later whether the
                    // launch succeeded or failed. The UI thread is not blocked meanwhile.
                    await Task.Delay(5000); // 5 seconds 
                    IsOpeningSelnerexVpn = false;
                }
            }
        }

        /// <summary>
        /// Follows the same login check and toast handling as the other navigation commands, with
        /// UCScanReport as the target.
        /// </summary>
        private void ScanReport()
        {
            try
            {
                GetLoginStatus();
                if (!Utility.IsUserLoggedIn)
                {
                    _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Validation"), _resourceManager.GetResourceValue("Generic_Error_UserNotLoggedIn"), NotificationIcon.Error);
                    return;
                }
                _regionManager.RequestNavigate("MainContentRegion", "UCScanReport");
            }
            catch (Exception ex)
            {
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), ex.Message, NotificationIcon.Error);

            }
        }
        #endregion
    }
}
