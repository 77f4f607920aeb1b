/*
 * Backs a sign-in screen that takes an email-style user name and a password and signs in through
 * the elite backend. LoginCommand can run only while both fields are non-blank, and the two
 * setters re-query it on every change. Login checks the shape of the user name and runs the
 * backend login on a worker thread. On success it hands the returned second item to the user login
 * service, and if the service accepts it, CloseScreen is raised. Each failure shows a toast
 * through ToastMessage, and IsDataLoadInProgress is cleared in a finally block.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using System;
using System.Threading.Tasks;
using System.Windows;
using DaldaTro.Interfaces.Common;
using DaldaTro.Interfaces.Services;
using DaldaTro.Interfaces.ViewModels;
using DaldaTro.Models;
using DaldaTro.Models.Common;
using DaldaTro.ViewModels.Base;
using DaldaTro.Models.AVModels;
using System.Security.Policy;
using Prism.Common;
using DaldaTro.ViewModels.Service;

namespace DaldaTro.ViewModels
{
    public class LoginViewModel : ValidatableBindableBaseVM<LoginViewModel>, ILoginViewModel, INavigationAware
    {
        private IBackendCommunicator _backendCommunicator;
        private IEliteBackend _eliteBackend;
        private IEventAggregator _eventAggregator;
        readonly IUserLoginService _userLoginService;
        private IDaldaTroResourceManager _resourceManager;
        private ICommonPopupDialogFactory _commonPopupDialogFactory;
        private IRegionManager _regionManager;
        private IDaldaTroConfiguration _daldaTroConfiguration;
        private string _userName;
        private string _password;
        private bool _isDataLoadInProgress;


        #region constructor
        public string UserName
        {
            get
            {
                return _userName;
            }
            set
            {
                SetProperty(ref _userName, value);
                // Null-conditional because LoginCommand is created only in InitializeData.
                LoginCommand?.RaiseCanExecuteChanged();
            }
        }

        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                SetProperty(ref _password, value);
                // NoPasswordEntered is computed from Password, so its change has to be raised here
                // by hand.
                RaisePropertyChanged(nameof(NoPasswordEntered));
                LoginCommand?.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// True for a null, empty or whitespace-only password.
        /// </summary>
        public bool NoPasswordEntered
        {
            get
            {
                return String.IsNullOrWhiteSpace(Password);
            }
        }

        public bool IsDataLoadInProgress
        {
            get { return _isDataLoadInProgress; }
            set { SetProperty(ref _isDataLoadInProgress, value); }
        }

        private ToastMessageContent _toastMessage = new ToastMessageContent();
        public ToastMessageContent ToastMessage
        {
            get { return _toastMessage; }
            set { SetProperty(ref _toastMessage, value); }
        }

        public LoginViewModel(IEventAggregator eventAggregator, IRegionManager regionManager, IBackendCommunicator backendCommunicator, IDaldaTroResourceManager daldaTroResourceManager
                                                 , ICommonPopupDialogFactory commonPopupDialogFactory, IDaldaTroConfiguration daldaTroConfiguration, IEliteBackend eliteBackend, IUserLoginService userLoginService)
        {
            _backendCommunicator = backendCommunicator;
            _eliteBackend = eliteBackend;
            _userLoginService = userLoginService; ;
            _eventAggregator = eventAggregator;
            _resourceManager = daldaTroResourceManager;
            _commonPopupDialogFactory = commonPopupDialogFactory;
            _regionManager = regionManager;
            _daldaTroConfiguration = daldaTroConfiguration;
            // Creates LoginCommand; before this call the command is null and the setters skip
            // their can-execute refresh.
            InitializeData();
        }

        public void InitializeData()
        {
            LoginCommand = new DelegateCommand(OnLogin, CanLogin);

        }
        #endregion

        #region LoginCommand

        public DelegateCommand LoginCommand { get; private set; }

        private bool CanLogin()
        {
            // Applies the same blank test as NoPasswordEntered to the password and also to
            // UserName; the email shape is checked later, in ValidateCredentials.
            return (!String.IsNullOrWhiteSpace(UserName) && !String.IsNullOrWhiteSpace(Password));
        }
        /// <summary>
        /// Login handles exceptions from its body in its own catch block, so this async void
        /// handler only awaits it.
        /// </summary>
        private async void OnLogin()
        {
            await Login(UserName, Password);
        }
        public void CleanData()
        {
        }

        public override void Validate(string propertyName = "")
        {

        }

        #endregion




        /// <summary>
        /// Public, so callers can await it with any credentials, not only the bound fields.
        /// </summary>
        public async Task Login(string strEmailID, string strPassword)
        {
            try
            {
                // Returns before the busy flag is set, so a bad user name shows only the
                // validation toast.
                if (!ValidateCredentials(strEmailID, strPassword))
                {
                    return;
                }
                IsDataLoadInProgress = true;
                // Item1 of the result reports success; Item2 is passed unchanged to ActivateUser.
                var status = await Task.Run(() => { return _eliteBackend.Login(strEmailID, strPassword); });
                if (!status.Item1)
                {
                    // The backend's error description goes only to the console; the user sees the
                    // generic resource message.
                    Console.WriteLine("ERROR: " + _eliteBackend.LastErrorDescription());
                    IsDataLoadInProgress = false;
                    ShowToastMessage(_resourceManager.GetResourceValue("Login_Email_PassWordError_msg"), NotificationIcon.Error);
                    return;
                }

                // CloseScreen fires only when the service accepts the login result; a rejection
                // shows the same toast as a failed backend login.
                if (_userLoginService.ActivateUser(status.Item2))
                {
                    CloseScreen?.Invoke(this, null);
                }
                else
                {
                    ShowToastMessage(_resourceManager.GetResourceValue("Login_Email_PassWordError_msg"), NotificationIcon.Error);
                }
            }
            catch (Exception ex)
            {
                IsDataLoadInProgress = false;
                ShowToastMessage(ex.Message, NotificationIcon.Error);
            }
            finally
            {
                // Runs on every path, including an early validation return, so it repeats the
                // resets done in the failure branch and the catch block.
                IsDataLoadInProgress = false;
            }
        }

        private bool ValidateCredentials(string strEmailID, string strPassword)
        {
            // Rejects a missing '@' (IndexOf gives -1) and an '@' at position 0 or 1, so at least
            // two characters must come before the first '@'. One character before it gives index 1
            // and fails; two characters give index 2 and pass. Nothing after the '@' is checked.
            if (String.IsNullOrWhiteSpace(strEmailID) || strEmailID.IndexOf('@') <= 1)
            {
                ShowToastMessage(_resourceManager.GetResourceValue("Login_Email_validation"), NotificationIcon.Error);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Replaces the toast object so the change is raised through ToastMessage.
        /// </summary>
        public void ShowToastMessage(string title, NotificationIcon notificationIcon)
        {
            ToastMessage = new ToastMessageContent { Icon = notificationIcon, Title = title };
        }
        public void OnNavigatedTo(NavigationContext navigationContext)
        {

        }

        /// <summary>
        /// Returning true lets Prism reuse this instance for every navigation request to the view.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {

        }
        /// <summary>
        /// Raised with this view model as the sender and null event args after a successful
        /// activation.
        /// </summary>
        public event EventHandler CloseScreen;



    }

}
