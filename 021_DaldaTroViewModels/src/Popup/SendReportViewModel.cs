/*
 * Send-report dialog. It exposes three status flags and commands for sending, retrying, going back
 * and closing. Back closes with Cancel and then asks the dialog service to show "DiagnosticView",
 * the reverse of DiagnosticViewModel's send command. Sending only sets the in-progress flag, and
 * OnDialogClosed unregisters the dialog from the shared dialog manager.
 */
using System;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services.Dialogs;

namespace DaldaTro.ViewModels.Popup
{
    public class SendReportViewModel : BindableBase, IDialogAware, IClosableDialog
    {
        private readonly IDialogManagerService _dialogManagerService;
        private readonly IDialogService _dialogService;
        public string Title { get; }
        public DelegateCommand SendReportCommand { get; }
        public DelegateCommand TryAgainCommand { get; }
        public DelegateCommand CloseDialogCommand { get; }
        public DelegateCommand BackCommand { get; }

        public SendReportViewModel(IDialogManagerService dialogManagerService, IDialogService dialogService)
        {
            SendReportCommand = new DelegateCommand(OnSendReportCommand);
            CloseDialogCommand = new DelegateCommand(CloseDialog);
            BackCommand = new DelegateCommand(OnBackCommand);
            TryAgainCommand = new DelegateCommand(OnTryAgainCommand);
            _dialogManagerService = dialogManagerService;
            _dialogService = dialogService;
        }

        public event Action<IDialogResult> RequestClose;
               
        /// <summary>
        /// The three flags are separate booleans, each with change notification, and no code in
        /// this class clears one when another is set.
        /// </summary>
        private bool _isSendReportInProgress;
        public bool IsSendReportInProgress
        {
            get { return _isSendReportInProgress; }
            set { SetProperty(ref _isSendReportInProgress, value); }
        }

        private bool _isSendReportSuccess;
        public bool IsSendReportSuccess
        {
            get { return _isSendReportSuccess; }
            set { SetProperty(ref _isSendReportSuccess, value); }
        }

        private bool _isSendReportFailure;
        public bool IsSendReportFailure
        {
            get { return _isSendReportFailure; }
            set { SetProperty(ref _isSendReportFailure, value); }
        }

        public void CloseDialog()
        {
            RequestClose?.Invoke(new DialogResult(ButtonResult.Cancel));
        }

        public void OnBackCommand()
        {
            // The close is requested before ShowDialog because Prism's ShowDialog is modal and
            // blocks until the diagnostic dialog closes.
            CloseDialog();
            _dialogService.ShowDialog("DiagnosticView");
        }

        public bool CanCloseDialog()
        {
            return true;
        }

        public void OnDialogClosed()
        {
            _dialogManagerService.UnregisterDialog(this);
        }

        public void OnSendReportCommand()
        {
            // Only the in-progress flag changes here. The success and failure flags keep their
            // current values.
            IsSendReportInProgress = true;
        }

        public void OnTryAgainCommand()
        {
        }

        public void OnDialogOpened(IDialogParameters parameters)
        {
        }
    }
}
