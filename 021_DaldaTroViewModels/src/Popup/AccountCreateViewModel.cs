/*
 * Runs a sign-in dialog. The user's email and password are first checked locally. The backend
 * login then runs on a worker thread, and on success the returned status activates the user and
 * the dialog closes with OK, passing the email and password back to the caller. Validation errors
 * and login failures appear as toasts by replacing ToastMessage. The dialog registers with the
 * shared dialog manager when it opens and unregisters when it closes, so a global close-all can
 * reach it. Forgot password closes with Retry, and sign-up opens a page through the shell.
 */
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Input;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using DaldaTro.Interfaces.Common;
using DaldaTro.Interfaces.Services;
using DaldaTro.Models.Common;
using DaldaTro.ViewModels.Service;

namespace DaldaTro.ViewModels.Popup
{
    public class AccountCreateViewModel : BindableBase, IDialogAware, IClosableDialog
    {
        private readonly IDaldaTroResourceManager _daldaTroResourceManager;
        private readonly IEliteBackend _eliteBackend;
        private readonly IDialogManagerService _dialogManagerService;
        private readonly IUserLoginService _userLoginService;
        private string _password;
        /// <summary>
        /// Starts as an empty content object so bindings never read null. Each toast replaces it
        /// with a new instance rather than changing this one.
        /// </summary>
        private ToastMessageContent _toastMessage = new ToastMessageContent();

        public DelegateCommand CloseDialogCommand { get; }

        public DelegateCommand CreateAccountCommand
        {
            get
            {
                // A new command is built on every read of the property. It has no CanExecute
                // condition, so IsBusy does not disable it.
                return new DelegateCommand(() => { OnCreateAccount(); });
            }
        }

        private DelegateCommand forgotPasswordCommand;
        public ICommand ForgotPasswordCommand
        {
            get
            {
                // Created once on first read and cached, so every binding gets the same command
                // instance.
                if (forgotPasswordCommand == null)
                {
                    forgotPasswordCommand = new DelegateCommand(ForgotPassword);
                }

                return forgotPasswordCommand;
            }
        }

        private DelegateCommand signUpCommand;
        public ICommand SignUpCommand
        {
            get
            {
                if (signUpCommand == null)
                {
                    signUpCommand = new DelegateCommand(SignUp);
                }

                return signUpCommand;
            }

        }

        public string Title { get; }

        public ToastMessageContent ToastMessage
        {
            get { return _toastMessage; }
            set { SetProperty(ref _toastMessage, value); }
        }

        private string userName;
        private bool _validEmail;

        public string UserName
        {
            get { return userName; }
            set { SetProperty(ref userName, value); }
        }

        public string Password
        {
            get { return _password; }
            set
            {
                SetProperty(ref _password, value);
                // NoPasswordEntered is computed from Password and has no field of its own, so its
                // change must be raised by hand each time Password is set.
                RaisePropertyChanged(nameof(NoPasswordEntered));
            }
        }

        public bool ValidEmail
        {
            get => _validEmail;
            set
            {
                // Written directly and always notified, even when the value is unchanged, unlike
                // the SetProperty setters around it.
                _validEmail = value;
                RaisePropertyChanged(nameof(ValidEmail));
            }
        }

        private bool isBusy;

        public bool IsBusy
        {
            get { return isBusy; }
            set { SetProperty(ref isBusy, value); }
        }

        public bool NoPasswordEntered => string.IsNullOrWhiteSpace(Password);

        private const string EmailRegex =
            @"^(([^<>()[\]\\.,;:\s@\""]+(\.[^<>()[\]\\.,;:\s@\""]+)*)|(\"".+\""))@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\])|(([a-zA-Z\-0-9]+\.)+[a-zA-Z]{2,}))$";

        public AccountCreateViewModel(IDaldaTroResourceManager daldaTroResourceManager, IEliteBackend eliteBackend,
            IDialogManagerService dialogManagerService, IUserLoginService userLoginService)
        {
            CloseDialogCommand = new DelegateCommand(CloseDialog);
            _daldaTroResourceManager = daldaTroResourceManager;
            _eliteBackend = eliteBackend;
            _dialogManagerService = dialogManagerService;
            _userLoginService = userLoginService;
            // Starts true so the email field is not shown as invalid before the first attempt.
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

        /// <summary>
        /// The method is async void because it serves as a command handler. The early returns
        /// inside the try still run the finally, so IsBusy is cleared on every path after it is
        /// set. A validation failure returns before IsBusy is ever set.
        /// </summary>
        private async void OnCreateAccount()
        {
            if (!ValidateEmail(UserName))
            {
                return;
            }

            IsBusy = true;
            try
            {
                // Item1 reports whether the login succeeded. Item2 is the status handed to
                // ActivateUser.
                Tuple<bool, EliteStatus> loginResult = await Task.Run(() => { return _eliteBackend.Login(UserName, Password); });

                if (loginResult.Item1)
                {
                    ShowToastMessage("Login success, activating user..", NotificationIcon.Success);
                }
                else
                {
                    // The error text is read right after the failed call, so it describes this
                    // attempt unless another backend call runs in between.
                    var error = _eliteBackend.LastErrorDescription();
                    ShowToastMessage(error, NotificationIcon.Error);
                    return;
                }

                _userLoginService.ActivateUser(loginResult.Item2);

                // The caller receives the credentials under the "Email" and "Password" keys.
                // CheckEmailViewModel reads the same "Email" key when it opens.
                var dialogParams = new DialogParameters();
                dialogParams.Add("Email", UserName);
                dialogParams.Add("Password", Password);

                RequestClose?.Invoke(new DialogResult(ButtonResult.OK, dialogParams));
                return;
            }
            catch (Exception)
            {
                // Any exception from login, activation or raising the close event ends here with
                // one generic toast.
                ShowToastMessage("Login failed, try again later", NotificationIcon.Error);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private bool ValidateEmail(string email)
        {
            if (string.IsNullOrWhiteSpace(UserName))
            {
                ShowToastMessage("Email cannot be empty", NotificationIcon.Error);
                ValidEmail = false;
                return false;
            }
            else if (!Regex.IsMatch(email, EmailRegex))
            {
                // This message is looked up in resources by key, while the other messages in this
                // class are literal strings.
                ShowToastMessage(_daldaTroResourceManager.GetResourceValue("Invalid_Email_Format"),
                    NotificationIcon.Error);
                ValidEmail = false;
                return false;
            }
            else
            {
                ValidEmail = true;
            }

            if (string.IsNullOrWhiteSpace(Password))
            {
                ShowToastMessage("Password cannot be empty", NotificationIcon.Error);
                return false;
            }

            return true;
        }


        public void ShowToastMessage(string title, NotificationIcon notificationIcon)
        {
            ToastMessage = new ToastMessageContent
            {
                Icon = notificationIcon,
                Title = title
            };
        }

        private void ForgotPassword()
        {
            RequestClose?.Invoke(new DialogResult(ButtonResult.Retry));
        }

        private void SignUp()
        {
            OpenUrl("https://signup.example/download");
        }

        private void OpenUrl(string url)
        {
            try
            {
                // With UseShellExecute set to true, the OS hands the address to its default
                // handler instead of running it as a program. A launch exception becomes a toast.
                Process.Start(new ProcessStartInfo
                {
                    FileName = url,
                    UseShellExecute = true
                });
            }
            catch (Exception)
            {
                ShowToastMessage("Sign up failed, try again later", NotificationIcon.Error);
            }
        }
    }
}
