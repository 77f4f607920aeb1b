/*
 * Backs a confirmation dialog that shows an "Account verified" toast each time it opens. Opening
 * registers it with the dialog manager and closing unregisters it. Unlike the other email dialogs,
 * CloseDialog reports OK rather than Cancel, so every close through that method reads as success
 * to the caller.
 */
using System;
using System.IO.Ports;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using System.Windows;
using DaldaTro.Interfaces.Common;
using DaldaTro.Interfaces.Services;
using DaldaTro.Models.Common;

namespace DaldaTro.ViewModels.Popup
{
    public class EmailWelcomeViewModel : BindableBase, IDialogAware, IClosableDialog
    {
        private readonly IDialogManagerService _dialogManagerService;
        private ToastMessageContent _toastMessage = new ToastMessageContent();
        public DelegateCommand CloseDialogCommand { get; }
        public string Title { get; }
        /// <summary>
        /// ShowToastMessage assigns a new object here, so the view is notified on each open even
        /// though the text never changes.
        /// </summary>
        public ToastMessageContent ToastMessage { get { return _toastMessage; } set { SetProperty(ref _toastMessage, value); } }
        

        public EmailWelcomeViewModel(IDialogManagerService dialogManagerService)
        {
            CloseDialogCommand = new DelegateCommand(CloseDialog);
            _dialogManagerService = dialogManagerService;
        }

        public event Action<IDialogResult> RequestClose;
        public void CloseDialog()
        {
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
            ShowToastMessage("Account verified", NotificationIcon.Success);
        }
        public void ShowToastMessage(string title, NotificationIcon notificationIcon)
        {
            ToastMessage = new ToastMessageContent
            {
                Icon = notificationIcon,
                Title = title,
            };
        }
    }
}
