/*
 * Backs a Prism dialog where the user picks a new password for an address passed in under "Email".
 * Password and ConfirmPassword are bound from the view, and each also raises a derived empty flag.
 * Saving runs only local checks: empty password, empty confirmation, then exact match, with each
 * failure shown as an error toast. On success the dialog closes with OK and hands back Email and
 * Password as parameters, so no backend call happens here. While open, the dialog is registered
 * with the dialog manager.
 */
using System;
using System.IO.Ports;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using DaldaTro.Interfaces.Common;
using DaldaTro.Interfaces.Services;
using DaldaTro.Models.Common;
using System.Windows;

namespace DaldaTro.ViewModels.Popup
{
    public class ResetPasswordViewModel : BindableBase, IDialogAware, IClosableDialog
    {
        private const string EmailRegex =
            @"^(([^<>()[\]\\.,;:\s@\""]+(\.[^<>()[\]\\.,;:\s@\""]+)*)|(\"".+\""))@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\])|(([a-zA-Z\-0-9]+\.)+[a-zA-Z]{2,}))$";

        private readonly IDaldaTroResourceManager _daldaTroResourceManager;
        private readonly IEliteBackend _eliteBackend;
        private readonly IDialogManagerService _dialogManagerService;
        private string _password;
        private string _confirmPassword;
        private string userName;
        private bool _validEmail;

        private ToastMessageContent _toastMessage = new ToastMessageContent();
        public DelegateCommand CloseDialogCommand { get; }
        public DelegateCommand SavePasswordCommand => new DelegateCommand(() => OnSavePassword());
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
                // Raised after every set, even when SetProperty found the value unchanged.
                RaisePropertyChanged(nameof(NoPasswordEntered));
            }
        }
        public string ConfirmPassword { 
            get
            {
                return _confirmPassword;
            } 
            set
            {
                SetProperty(ref _confirmPassword, value);
                // Like NoPasswordEntered above, this derived flag follows every ConfirmPassword
                // set.
                RaisePropertyChanged(nameof(NoConfirmPasswordEntered));
            }
        }  
        public  bool ValidEmail
        {
            get { return _validEmail; }
            set { _validEmail = value;
                RaisePropertyChanged(nameof(ValidEmail));
            }
        }
        public bool NoPasswordEntered => string.IsNullOrWhiteSpace(Password);
        public bool NoConfirmPasswordEntered => string.IsNullOrWhiteSpace(ConfirmPassword);
        
        public ResetPasswordViewModel(IDaldaTroResourceManager daldaTroResourceManager, IEliteBackend eliteBackend,
            IDialogManagerService dialogManagerService)
        {
            CloseDialogCommand = new DelegateCommand(CloseDialog);
            _daldaTroResourceManager = daldaTroResourceManager;
            _eliteBackend = eliteBackend;
            _dialogManagerService = dialogManagerService;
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
            if (parameters.ContainsKey("Email"))
            {
                // Without an Email parameter UserName keeps its current value, so the result can
                // carry null under Email.
                UserName = parameters.GetValue<string>("Email");
            }
            _dialogManagerService.RegisterDialog(this);
        }
        
        private void OnSavePassword()
        {
            
            if (!ValidatePassword()) return;

            // The caller gets both values as parameters; the password is passed on as the plain
            // string the user typed.
            var parameters = new DialogParameters();
            parameters.Add("Email", UserName);
            parameters.Add("Password", Password);
            RequestClose?.Invoke(new DialogResult(ButtonResult.OK, parameters));
        }

        private bool ValidatePassword()
        {

            // The checks stop at the first failure, so only one toast shows; for example, an empty
            // Password with a filled confirmation reports the empty password, not a mismatch.
            if (string.IsNullOrWhiteSpace(Password))
            {
                ShowToastMessage("Password cannot be empty", NotificationIcon.Error);
                return false;
            }

            if (string.IsNullOrWhiteSpace(ConfirmPassword))
            {
                ShowToastMessage("Confirm password cannot be empty", NotificationIcon.Error);
                return false;
            }
            // string.Equals here is ordinal and case-sensitive, so "Abc" and "abc" fail; leading
            // or trailing spaces also count, since only all-whitespace values were rejected above.
            if (!string.Equals(Password, ConfirmPassword)) { 
                ShowToastMessage("Password and confirm password should be the same", NotificationIcon.Error);
                return false;
            }

            return true;
        }
        public void ShowToastMessage(string title, NotificationIcon notificationIcon)
        {
            // A new object each time, so the view is notified even when the same error repeats.
            ToastMessage = new ToastMessageContent
            {
                Icon = notificationIcon,
                Title = title,
            };
        }
    }
}
