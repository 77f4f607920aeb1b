/*
 * Generic error dialog. On opening, it registers with the shared dialog manager and shows a fixed
 * error toast. Close gives OK, Try again gives Retry, and Contact support starts a support page
 * through Process.Start without closing the dialog.
 */
using System;
using System.Diagnostics;
using System.Windows.Input;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using DaldaTro.Models.Common;
using DaldaTro.ViewModels.Service;

namespace DaldaTro.ViewModels.Popup
{
    public class ErrorDialogViewModel : BindableBase, IDialogAware, IClosableDialog
    {
        private readonly IDialogManagerService _dialogManagerService;
        /// <summary>
        /// Both commands are created on first read and cached, so bindings always get the same
        /// instances.
        /// </summary>
        private DelegateCommand contactSupportCommand;
        private DelegateCommand tryAgainCommand;
        private ToastMessageContent _toastMessage = new ToastMessageContent();

        public DelegateCommand CloseDialogCommand { get; }
        public string Title { get; }

        public ICommand ContactSupportCommand
        {
            get
            {
                if (contactSupportCommand == null)
                {
                    contactSupportCommand = new DelegateCommand(ContactSupport);
                }

                return contactSupportCommand;
            }

        }

        public ICommand TryAgainCommand
        {
            get
            {
                if (tryAgainCommand == null)
                {
                    tryAgainCommand = new DelegateCommand(TryAgain);
                }

                return tryAgainCommand;
            }

        }

        public ToastMessageContent ToastMessage
        {
            get { return _toastMessage; }
            set { SetProperty(ref _toastMessage, value); }
        }

        public ErrorDialogViewModel(IDialogManagerService dialogManagerService)
        {
            CloseDialogCommand = new DelegateCommand(CloseDialog);
            _dialogManagerService = dialogManagerService;
        }

        public event Action<IDialogResult> RequestClose;

        public void CloseDialog()
        {
            // Close gives OK, so a caller can detect a retry request only through the Retry
            // result.
            RequestClose?.Invoke(new DialogResult(ButtonResult.OK));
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
            // The toast is set after registration each time the dialog opens, replacing whatever
            // ToastMessage held before.
            ShowToastMessage("Something went wrong, try again later", NotificationIcon.Error);
        }

        public void ShowToastMessage(string title, NotificationIcon notificationIcon)
        {
            // Each call builds a new content object instead of changing the current one.
            ToastMessage = new ToastMessageContent
            {
                Icon = notificationIcon,
                Title = title
            };
        }

        private void ContactSupport()
        {
            Process.Start("https://support.example/hc/en-us/requests/new");
        }

        private void TryAgain()
        {
            RequestClose?.Invoke(new DialogResult(ButtonResult.Retry));
        }
    }
}
