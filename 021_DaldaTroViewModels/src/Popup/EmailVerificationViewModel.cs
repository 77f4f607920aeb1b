/*
 * Backs the dialog where the user enters the code sent to their email. On open it takes the
 * address passed under "Email", marks itself active, registers with the dialog manager and shows a
 * sent toast. UpdateVerificationCode passes a code on through OnCodeUpdated and does nothing else.
 * HandleVerificationCode confirms a code with the backend, activates the user through the login
 * service and closes with OK. The resend command asks the backend to send the code again for
 * UserEmail.
 */
using System;
using System.IO.Ports;
using System.Threading.Tasks;
using DaldaTro.Interfaces.Services;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using DaldaTro.Models.Common;
using DaldaTro.ViewModels.Service;
using System.Windows;
using DaldaTro.Interfaces.Common;

namespace DaldaTro.ViewModels.Popup
{
    public  class EmailVerificationViewModel : BindableBase, IDialogAware, IClosableDialog
    {
        private string userEmail;
        private bool _isLoading;
        private readonly IEliteBackend _eliteBackend;
        private readonly IUserLoginService _userLoginService;
        private readonly IDaldaTroResourceManager _daldaTroResourceManager;
        private readonly IDialogManagerService _dialogManagerService;
        private ToastMessageContent _toastMessage = new ToastMessageContent();

        public string UserEmail
        {
            get { return userEmail; }
            set { SetProperty(ref userEmail, value); }
        }

        /// <summary>
        /// True only between OnDialogOpened and OnDialogClosed; the private setter means nothing
        /// outside this class can change it.
        /// </summary>
        public bool IsActive { get; private set; }
        public string Title { get; }
        /// <summary>
        /// Raised by UpdateVerificationCode with the code exactly as given.
        /// </summary>
        public event Action<string> OnCodeUpdated;
        public ToastMessageContent ToastMessage { get { return _toastMessage; } set { SetProperty(ref _toastMessage, value); } }
        public bool IsLoading
        {
            get { return _isLoading; }
            set { SetProperty(ref _isLoading, value); }
        }
        /// <summary>
        /// Each read builds a new command, and ResendCode runs without setting IsLoading.
        /// </summary>
        public DelegateCommand ResendCodeCommand => new DelegateCommand(() => ResendCode());
        public  DelegateCommand CloseDialogCommand { get; }
        
        public EmailVerificationViewModel(IEliteBackend eliteBackend, IUserLoginService userLoginService,
            IDaldaTroResourceManager daldaTroResourceManager,   IDialogManagerService dialogManagerService)
        {
            IsActive = false;
            CloseDialogCommand = new DelegateCommand(CloseDialog);
            _eliteBackend = eliteBackend;
            _userLoginService = userLoginService;
            _daldaTroResourceManager = daldaTroResourceManager;
            _dialogManagerService = dialogManagerService;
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
            IsActive = false;
        } 
        public void OnDialogOpened(IDialogParameters parameters)
        {
            IsActive = true;
            // The Email parameter is optional; without it UserEmail keeps its previous value,
            // which is null on a fresh instance.
            if (parameters.ContainsKey("Email"))
            {
                UserEmail = parameters.GetValue<string>("Email");
            }
            _dialogManagerService.RegisterDialog(this);
            // Set on every open, so the sent toast shows each time the dialog appears, not only
            // after a resend.
            ShowToastMessage("Email sent! Check your inbox.", NotificationIcon.Success);
        }
        /// <summary>
        /// async void, so callers cannot await the result. A failed ConfirmEmail call is caught and
        /// shown as an error toast, and the finally clears IsLoading.
        /// </summary>
        public async void HandleVerificationCode(string code)
        {
            try
            {
                IsLoading = true;
                // Item1 is the backend's accept flag and Item2 is the EliteStatus that
                // IUserLoginService.ActivateUser takes.
                var confirmationResult = await Task.Run(() => _eliteBackend.ConfirmEmail(code));

                if (!confirmationResult.Item1)
                {
                    ShowToastMessage("Invalid code", NotificationIcon.Error);
                    return;
                }

                // Activation is attempted only after the backend accepts the code; if the login
                // service refuses the status, the dialog stays open.
                if (!_userLoginService.ActivateUser(confirmationResult.Item2))
                {
                    ShowToastMessage("Unregistered copy", NotificationIcon.Error);
                    return;
                }

                // Closes with OK and no parameters only after both checks pass.
                RequestClose?.Invoke(new DialogResult(ButtonResult.OK));
            }
            catch (Exception)
            {
                ShowToastMessage("Verification failed, please try again", NotificationIcon.Error);
            }
            finally
            {
                IsLoading = false;
            }
        }
        
        public void UpdateVerificationCode(string code)
        {
            OnCodeUpdated?.Invoke(code);
        }

        public void ShowToastMessage(string title, NotificationIcon notificationIcon)
        {
            ToastMessage = new ToastMessageContent
            {
                Icon = notificationIcon,
                Title = title,
            };
        }

        /// <summary>
        /// Runs synchronously on the UI thread. The success toast is shown only when the backend
        /// sent the code; a refused or failed send shows an error.
        /// </summary>
        private void ResendCode()
        {
            try
            {
                if (_eliteBackend.ActivateByEmail(UserEmail))
                {
                    ShowToastMessage("Verification code sent again, check your inbox", NotificationIcon.Success);
                    return;
                }
            }
            catch (Exception)
            {
            }
            // Reached when ActivateByEmail returns false or throws, because the success branch
            // returns early and the empty catch falls through to here.
            ShowToastMessage("Verification code couldn't be sent, try again later", NotificationIcon.Error);
        }

    }
     
}
