/*
 * Backs the account profile view: it tracks whether the user is logged in, runs login and logout,
 * and shows the account email, plan and device usage taken from a status call. Login state is read
 * from the backend at construction and read again whenever a "LoginStatusUpdate" bool event
 * arrives through the event aggregator. Logout publishes that same event. Account details are
 * loaded after a login and on each navigation to the view, but only while the shared
 * Utility.IsUserLoggedIn flag is set.
 */
using Prism.Regions;
using System;
using System.Windows;
using System.Windows.Input;
using Prism.Commands;
using DaldaTro.ViewModels.Base;
using DaldaTro.Common;
using DaldaTro.Interfaces.Common;
using DaldaTro.Interfaces.Services;
using DaldaTro.Interfaces.ViewModels;
using DaldaTro.Models.ComModels;
using System.Threading.Tasks;
using DaldaTro.ViewModels.Service;
using DaldaTro.Models.PubSubEvents;
using Prism.Events;
using DaldaTro.Models.AVModels;
using System.Diagnostics;

namespace DaldaTro.ViewModels
{
    public class ProfileViewModel : ValidatableBindableBaseVM<ProfileViewModel>, IProfileViewModel, INavigationAware
    {
        /// <summary>
        /// Target opened by the manage command.
        /// </summary>
        private const string MANAGE_URL = @"https://app.vpnservice.example/account";

        private readonly IUserLoginService _userLoginService;
        private readonly ICommonPopupDialogFactory _commonPopupDialogFactory;
        private readonly IDaldaTroResourceManager _resourceManager;
        private readonly IBackendCommunicator _backendCommunicator;
        private readonly IRegionManager _regionManager;
        private readonly IEventAggregator _eventAggregator;
        private readonly IEliteBackend _eliteBackend;

        public ProfileViewModel(IUserLoginService userLoginService, ICommonPopupDialogFactory commonPopupDialogFactory, IDaldaTroResourceManager resourceManager, IBackendCommunicator backendCommunicator, IRegionManager regionManager, IEventAggregator eventAggregator, IEliteBackend eliteBackend)
        {
            _userLoginService = userLoginService;
            _commonPopupDialogFactory = commonPopupDialogFactory;
            _resourceManager = resourceManager;
            _backendCommunicator = backendCommunicator;
            _regionManager = regionManager;
            _eventAggregator = eventAggregator;
            _eliteBackend = eliteBackend;
            // Initialize subscribes to events and queries the backend, so it must run after every
            // field has been assigned.
            Initialize();
        }

        private void Initialize()
        {
            LoginCommand = new DelegateCommand(OnLoginCommand);
            LogoutCommand = new DelegateCommand(OnLogOutCommand);

            // Prism's default subscription delivers on the publisher's thread, which is why the
            // handler marshals onto the UI dispatcher when one exists.
            _eventAggregator.GetEvent<BoolStatusEventMessage>().Subscribe(OnBoolStatusEventRecieved);

            IsUserLoggedIn = _backendCommunicator.IsUserLoggedIn();
        }

        public ICommand LoginCommand { get; private set; }

        public ICommand LogoutCommand { get; private set; }

        /// <summary>
        /// A new DelegateCommand is created on each read of this property, unlike the login and
        /// logout commands, which are created once in Initialize.
        /// </summary>
        public ICommand ManageCommand => new DelegateCommand(OnManage);

        private bool isUserLoggedIn;
        public bool IsUserLoggedIn
        {
            get { return isUserLoggedIn; }
            set { SetProperty(ref isUserLoggedIn, value); }
        }

        private string _email;

        public string Email
        {
            get { return _email; }
            set { SetProperty(ref _email, value); }
        }

        private string plan;
        public string Plan
        {
            get { return plan; }
            set { SetProperty(ref plan, value); }
        }

        private string expiry;
        public string Expiry
        {
            get { return expiry; }
            set { SetProperty(ref expiry, value); }
        }

        private string devices;
        public string Devices
        {
            get { return devices; }
            set { SetProperty(ref devices, value); }
        }

        public override void Validate(string propertyName = "")
        {
        }

        /// <summary>
        /// The handler is async void so it can serve as a command. Exceptions from either awaited
        /// call are caught below and shown as a toast, so they do not escape.
        /// </summary>
        private async void OnLoginCommand()
        {
            try
            {
                await _userLoginService.CreateAccount();
                // SetUserData loads details only while Utility.IsUserLoggedIn is true; otherwise
                // it just clears Email.
                await SetUserData();
            }
            catch (Exception ex)
            {
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), ex.Message, Models.Common.NotificationIcon.Information);
            }
        }

        private void OnLogOutCommand()
        {
            string title = _resourceManager.GetResourceValue("Logout_Confirmation_header");
            string message = _resourceManager.GetResourceValue("Logout-Confirmation_Message");

            // A true result is treated as the user confirming the logout; any other answer leaves
            // the state untouched.
            bool isOkay = _commonPopupDialogFactory.ShowConfirmationPopup(title, message, _resourceManager.GetResourceValue("Confirmation_Popup_No_Button"), _resourceManager.GetResourceValue("Confirmation_Popup_Yes_Button"), 440, 200);

            if (isOkay)
            {
                // The local property and the shared Utility flag are cleared only if the backend
                // reports that the logout succeeded.
                bool isLogout = _backendCommunicator.ISLogOutApp();

                if (isLogout)
                {
                    IsUserLoggedIn = false;
                    Utility.IsUserLoggedIn = false;
                }

                // The event is published and ScanningView is navigated to whether or not the
                // logout succeeded. Subscribers, this view model included, then query the backend
                // again for the login state.
                _eventAggregator.GetEvent<BoolStatusEventMessage>().Publish(new BoolStatusEvent { EventName = "LoginStatusUpdate", EventValue = false });

                _regionManager.RequestNavigate("MainContentRegion", "ScanningView");
            }
        }

        private void OnBoolStatusEventRecieved(BoolStatusEvent boolStatusEvent)
        {
            try
            {
                // Dispatcher.Invoke runs the update synchronously on the UI thread. When there is
                // no current WPF Application or dispatcher, the event is processed on the calling
                // thread.
                if (Application.Current?.Dispatcher != null)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        ProcessBoolEvent(boolStatusEvent);
                    });
                }
                else
                {
                    ProcessBoolEvent(boolStatusEvent);
                }
            }
            catch (Exception ex)
            {
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), ex.Message, Models.Common.NotificationIcon.Information);
            }
        }

        private void ProcessBoolEvent(BoolStatusEvent boolStatusEvent)
        {
            if (boolStatusEvent.EventName == "LoginStatusUpdate")
            {
                // The event's EventValue is not used; the state always comes from a fresh backend
                // query.
                IsUserLoggedIn = _backendCommunicator.IsUserLoggedIn();
            }
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {

        }

        /// <summary>
        /// This is async void because the Prism interface method returns void. The details load
        /// after navigation has already completed.
        /// </summary>
        public async void OnNavigatedTo(NavigationContext navigationContext)
        {
            await SetUserData();
        }

        private async Task SetUserData()
        {
            if (Utility.IsUserLoggedIn)
            {
                // Any exception from the status call or from reading its data is swallowed,
                // leaving the displayed values as they were.
                try
                {
                    // Status runs on a thread-pool thread so the UI thread stays free. The
                    // properties are set after the await, back on the captured context.
                    var result = await Task.Run(() =>
                    {
                        return _eliteBackend.Status();
                    });

                    // Item1 acts as a success flag and Item2 holds the account data. On a null
                    // result or a false flag, the existing values stay unchanged.
                    if (result != null && result.Item1)
                    {
                        // A login containing "_AFFREE_" is shown as a free plan with an unknown
                        // email. Any other login is shown as premium, with the login as the email.
                        if (result.Item2.Login.Contains("_AFFREE_"))
                        {
                            Email = "Unknown";
                            Plan = "Free";
                        }
                        else
                        {
                            Email = result.Item2.Login;
                            Plan = "Premium";
                        }

                        // A used count of 0 is shown as 1. For example, DevMax 5 gives "1/5",
                        // while 3 devices used gives "3/5".
                        if (result.Item2.DevMaxUsed != 0)
                        {
                            Devices = $"{result.Item2.DevMaxUsed}/{result.Item2.DevMax}";
                        }
                        else
                        {
                            Devices = $"1/{result.Item2.DevMax}";
                        }
                    }
                }
                catch (Exception)
                {

                }
            }
            else
            {
                // When logged out, only Email is cleared; Plan and Devices keep whatever was last
                // shown.
                Email = string.Empty;
            }
        }

        private void OnManage()
        {
            // Starts the manage URL through Process.Start.
            Process.Start(MANAGE_URL);
        }
    }
}
