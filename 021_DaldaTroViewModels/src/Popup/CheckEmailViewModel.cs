/*
 * Drives the email-verification step. On opening, it takes the email from the dialog parameters,
 * registers with the dialog manager and shows an email-sent toast. A code passed to
 * HandleVerificationCode is confirmed by the backend on a worker thread. The dialog closes with OK
 * only when the code is confirmed and the returned status also activates the user; any other
 * outcome leaves it open with an error toast. IsActive marks the span between opening and closing.
 * ResendCode asks the backend to send the email again to UserEmail.
 */
using System;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using DaldaTro.Interfaces.Common;
using DaldaTro.Interfaces.Services;
using DaldaTro.Models.Common;
using DaldaTro.ViewModels.Service;

namespace DaldaTro.ViewModels.Popup
{
    public class CheckEmailViewModel : BindableBase, IDialogAware, IClosableDialog
    {
        private string userEmail;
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
        /// Set true in OnDialogOpened and false in the constructor and in OnDialogClosed. The
        /// private setter means only this class changes it.
        /// </summary>
        public bool IsActive { get; private set; }

        public string Title { get; }

        public ToastMessageContent ToastMessage
        {
            get { return _toastMessage; }
            set { SetProperty(ref _toastMessage, value); }
        }

        public DelegateCommand ResendCodeCommand
        {
            get
            {
                // A new command object is built on every read of the property.
                return new DelegateCommand(ResendCode);
            }
        }

        public DelegateCommand CloseDialogCommand { get; }

        public CheckEmailViewModel(IEliteBackend eliteBackend, IUserLoginService userLoginService, IDaldaTroResourceManager daldaTroResourceManager, IDialogManagerService dialogManagerService)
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
            // Without an "Email" key, UserEmail keeps its earlier value, which starts as null, and
            // ResendCode later passes that value to the backend.
            if (parameters.ContainsKey("Email"))
            {
                UserEmail = parameters.GetValue<string>("Email");
            }
            _dialogManagerService.RegisterDialog(this);
            ShowToastMessage("Email sent! Check your inbox.", NotificationIcon.Success);
        }

        /// <summary>
        /// The method is async void and has no try/catch, unlike ResendCode, so an exception from
        /// ConfirmEmail or ActivateUser is not turned into a toast here.
        /// </summary>
        public async void HandleVerificationCode(string code)
        {
            var result = await Task.Run(() =>
            {
                return _eliteBackend.ConfirmEmail(code);
            });

            // Item1 reports whether the code was confirmed. Item2 is the status used for
            // activation.
            if (!result.Item1)
            {
                ShowToastMessage("Invalid code", NotificationIcon.Error);
                return;
            }

            // Both steps must pass before the dialog closes. For example, a confirmed code whose
            // activation returns false shows "Unregistered copy" and leaves the dialog open.
            if (!_userLoginService.ActivateUser(result.Item2))
            {
                ShowToastMessage("Unregistered copy", NotificationIcon.Error);
                return;
            }

            RequestClose?.Invoke(new DialogResult(ButtonResult.OK));
        }

        public void ShowToastMessage(string title, NotificationIcon notificationIcon)
        {
            ToastMessage = new ToastMessageContent
            {
                Icon = notificationIcon,
                Title = title
            };
        }

        private void ResendCode()
        {
            // Runs synchronously on the UI thread; the success toast needs the backend's yes.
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
            // Reached when ActivateByEmail returns false or throws. The empty catch sends
            // exceptions here, so both cases share this one message.
            ShowToastMessage("Verification code couldn't be sent, try again later", NotificationIcon.Error);
        }
    }
}
