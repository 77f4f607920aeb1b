/*
 * Backs a Prism dialog that takes an email address and asks the backend to activate an account for
 * it. Typed text arrives through UserName, and the create-account command first checks it against
 * EmailRegex, reporting problems through ToastMessage and ValidEmail. It then calls the backend
 * off the UI thread while IsBusy is set. On success the dialog closes with OK and passes the
 * address on under the "Email" key, while CloseDialog closes with Cancel. While open, the dialog
 * is registered with the dialog manager.
 */
using System;
using System.IO.Ports;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using DaldaTro.Interfaces.Common;
using DaldaTro.Interfaces.Services;
using DaldaTro.Models.Common;

namespace DaldaTro.ViewModels.Popup
{
    public class EmailLoginViewModel : BindableBase, IDialogAware, IClosableDialog
    {
        /// <summary>
        /// Accepts a dot-separated or quoted local part, then @, then either a bracketed
        /// four-number address or dot-separated labels ending in at least two letters. A domain
        /// with no dot, or with a one-letter ending, fails.
        /// </summary>
        private const string EmailRegex =
            @"^(([^<>()[\]\\.,;:\s@\""]+(\.[^<>()[\]\\.,;:\s@\""]+)*)|(\"".+\""))@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\])|(([a-zA-Z\-0-9]+\.)+[a-zA-Z]{2,}))$";

        private readonly IDaldaTroResourceManager _daldaTroResourceManager;
        private readonly IEliteBackend _eliteBackend;
        private readonly IDialogManagerService _dialogManagerService;
        private string _password;
        private string userName;
        private bool _validEmail;
        private ToastMessageContent _toastMessage = new ToastMessageContent();
        private bool isBusy;
        public DelegateCommand CloseDialogCommand { get; }
        /// <summary>
        /// Each read builds a new DelegateCommand wrapping OnCreateAccount.
        /// </summary>
        public DelegateCommand CreateAccountCommand => new DelegateCommand(() => OnCreateAccount());
        public string Title { get; }
        public ToastMessageContent ToastMessage { get { return _toastMessage; } set { SetProperty(ref _toastMessage, value); } }
        public string UserName
        {
            get
            {
                return userName;
            }
            set
            {
                SetProperty(ref userName, value);
            }
        }

        public string Password { 
            get
            {
                return _password;
            } 
            set
            {
                SetProperty(ref _password, value);
                // NoPasswordEntered is computed from Password, so its change is raised by hand on
                // every set, even when SetProperty found the value unchanged.
                RaisePropertyChanged(nameof(NoPasswordEntered));
            }
        }
        
        public  bool ValidEmail
        {
            get { return _validEmail; }
            // Notifies on every assignment with no equality check.
            set { _validEmail = value;
                RaisePropertyChanged(nameof(ValidEmail));
            }
        }
        public bool IsBusy
        {
            get { return isBusy; }
            set { SetProperty(ref isBusy, value); }
        }

        public bool NoPasswordEntered => string.IsNullOrWhiteSpace(Password);
        
        public EmailLoginViewModel(IDaldaTroResourceManager daldaTroResourceManager, IEliteBackend eliteBackend, IDialogManagerService dialogManagerService)
        {
            CloseDialogCommand = new DelegateCommand(CloseDialog);
            _daldaTroResourceManager = daldaTroResourceManager;
            _eliteBackend = eliteBackend;
            _dialogManagerService = dialogManagerService;
            // Starts true, and only a failed ValidateEmail turns it false.
            ValidEmail = true;
        }
        
        public event Action<IDialogResult> RequestClose;
        public void CloseDialog()
        {
            RequestClose?.Invoke(new DialogResult(ButtonResult.Cancel));
        }
        public bool CanCloseDialog()
        {
            return true;
        }
        public void OnDialogClosed()
        {
            _dialogManagerService.UnregisterDialog(this);
        }

        /// <summary>
        /// Registration here and UnregisterDialog in OnDialogClosed mean the manager holds this
        /// dialog only while it is open.
        /// </summary>
        public void OnDialogOpened(IDialogParameters parameters)
        {
            _dialogManagerService.RegisterDialog(this);
        }
        
        private async void OnCreateAccount()
        {
            // A bad address stops here, before IsBusy is set, and ValidateEmail has already shown
            // its toast.
            if (!ValidateEmail(UserName)) return;

            IsBusy = true;
            try
            {
                // Task.Run moves the backend call to a pool thread; the code after await resumes
                // on the calling context, where the toast and close are raised.
                var activateResult = await Task.Run(() => _eliteBackend.ActivateByEmail(UserName));

                if (activateResult)
                {
                    ShowToastMessage(_daldaTroResourceManager.GetResourceValue("Email_Registered"), NotificationIcon.Success);
                }
                else
                {
                    ShowToastMessage("Account couldn’t be created at the moment. Please try again after a while.", NotificationIcon.Error);
                    // Returning inside try still runs finally, so IsBusy is cleared and the dialog
                    // stays open for another attempt.
                    return;
                }

                var parameters = new DialogParameters();
                parameters.Add("Email", UserName);
                // The key Email is the same one EmailVerificationViewModel reads in
                // OnDialogOpened.
                RequestClose?.Invoke(new DialogResult(ButtonResult.OK, parameters));
            }
            catch (Exception)
            {
                ShowToastMessage("Account couldn’t be created at the moment. Please try again after a while.", NotificationIcon.Error);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private bool ValidateEmail(string email)
        {
            // The whitespace check runs before the regex because Regex.IsMatch throws on a null
            // input.
            if (string.IsNullOrWhiteSpace(UserName))
            {
                ShowToastMessage("Email cannot be empty", NotificationIcon.Error);
                ValidEmail = false;
                return false;
            }

            if (!Regex.IsMatch(email, EmailRegex))
            {
                ShowToastMessage(_daldaTroResourceManager.GetResourceValue("Invalid_Email_Format"), NotificationIcon.Error);
                ValidEmail = false;
                return false;
            }
            ValidEmail = true;
            return true;
        }
        public void ShowToastMessage(string title, NotificationIcon notificationIcon)
        {
            // A new object rather than an edited one, so SetProperty sees a different reference
            // and notifies even when the same text repeats.
            ToastMessage = new ToastMessageContent
            {
                Icon = notificationIcon,
                Title = title,
            };
        }
    }
}
