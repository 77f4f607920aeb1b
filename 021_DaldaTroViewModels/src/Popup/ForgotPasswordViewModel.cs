/*
 * Backs a Prism dialog that takes an email address, validates it against EmailRegex, then calls
 * the backend's ActivateByEmail with it. Input arrives through UserName, problems surface through
 * ToastMessage and ValidEmail, and IsBusy is set while the backend call runs off the UI thread. If
 * the backend accepts, a success toast shows and the dialog closes with OK, passing the address
 * under "Email". If it refuses, the backend's own last error text is shown and the dialog stays
 * open. While open, the dialog is registered with the dialog manager.
 */
using System;
using System.IO.Ports;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using System.Windows;
using DaldaTro.Interfaces.Common;
using DaldaTro.Interfaces.Services;
using DaldaTro.Models.Common;

namespace DaldaTro.ViewModels.Popup
{
    public class ForgotPasswordViewModel : BindableBase, IDialogAware, IClosableDialog
    {
        /// <summary>
        /// The same pattern as in the other email dialogs: a dotted or quoted local part, @, then a
        /// bracketed four-number address or dotted labels ending in two or more letters.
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
        /// Each read builds a new command wrapping OnSendResetLink.
        /// </summary>
        public DelegateCommand SendResetLinkCommand => new DelegateCommand(() => OnSendResetLink());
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
                // NoPasswordEntered derives from Password, so its change is raised explicitly
                // after every set.
                RaisePropertyChanged(nameof(NoPasswordEntered));
            }
        }
        
        public  bool ValidEmail
        {
            get { return _validEmail; }
            // No equality check, so every assignment notifies.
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
        
        public ForgotPasswordViewModel(IDaldaTroResourceManager daldaTroResourceManager, IEliteBackend eliteBackend,
            IDialogManagerService dialogManagerService)
        {
            CloseDialogCommand = new DelegateCommand(CloseDialog);
            _daldaTroResourceManager = daldaTroResourceManager;
            _eliteBackend = eliteBackend;
            _dialogManagerService = dialogManagerService;
            // Starts true, and only a failed ValidateEmail sets it false.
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

        public void OnDialogOpened(IDialogParameters parameters)
        {
            _dialogManagerService.RegisterDialog(this);
        }
        
        private async void OnSendResetLink()
        {
            // An invalid address stops here with its toast already shown and IsBusy never set.
            if (!ValidateEmail(UserName)) return;

            IsBusy = true;
            try
            {
                // Task.Run keeps the backend call off the calling thread; the code after await
                // runs back on the captured context.
                var activateResult = await Task.Run(() => _eliteBackend.ActivateByEmail(UserName));

                if (activateResult)
                {
                    ShowToastMessage(_daldaTroResourceManager.GetResourceValue("Email_Registered"), NotificationIcon.Success);
                }
                else
                {
                    // On refusal the backend is asked for its last error text, and that string
                    // becomes the toast title as returned.
                    var errorDescription = _eliteBackend.LastErrorDescription();
                    ShowToastMessage(errorDescription, NotificationIcon.Error);
                    // finally still runs after this return, so IsBusy is cleared.
                    return;
                }

                var parameters = new DialogParameters();
                parameters.Add("Email", UserName);
                // The key Email matches the one ResetPasswordViewModel reads when it opens.
                RequestClose?.Invoke(new DialogResult(ButtonResult.OK, parameters));
            }
            catch (Exception)
            {
                // Any exception in the try block, including one from LastErrorDescription, ends
                // here with a fixed message.
                ShowToastMessage("Something went wrong, try again later", NotificationIcon.Error);
            }
            finally
            {
                IsBusy = false;
            }
        }
        private bool ValidateEmail(string email)
        {
            // The whitespace check comes first because Regex.IsMatch throws on a null input.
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
            // A new object each time, so SetProperty notifies even for a repeated message.
            ToastMessage = new ToastMessageContent
            {
                Icon = notificationIcon,
                Title = title,
            };
        }
    }
}
