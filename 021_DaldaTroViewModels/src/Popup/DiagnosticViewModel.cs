/*
 * Diagnostic menu dialog. It either hands over to the send-report dialog or runs the
 * download-report flow through IDownloadReportService. It registers with the shared dialog manager
 * while open. The send action closes this dialog with Cancel and then asks the dialog service for
 * "SendReportView". The download action awaits the service and closes only when the service
 * reports false.
 */
using System;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using DaldaTro.ViewModels.Service;

namespace DaldaTro.ViewModels.Popup
{
    public class DiagnosticViewModel : BindableBase, IDialogAware, IClosableDialog
    {
        private readonly IDialogManagerService _dialogManagerService;
        private readonly IDialogService _dialogService;
        private readonly IDownloadReportService _downloadReportService;
        public string Title { get; }
        public DelegateCommand SendReportCommand { get; }
        public DelegateCommand DownloadReportCommand
        {
            get
            {
                return new DelegateCommand(OnDownloadReportCommand);
            }
        }
        public DelegateCommand CloseDialogCommand { get; }

        public DiagnosticViewModel(IDialogManagerService dialogManagerService, IDialogService dialogService, IDownloadReportService downloadReportService)
        {
            SendReportCommand = new DelegateCommand(OnSendReportCommand);
            CloseDialogCommand = new DelegateCommand(CloseDialog);
            _dialogManagerService = dialogManagerService;
            _dialogService = dialogService;
            _downloadReportService = downloadReportService;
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

        public void OnSendReportCommand()
        {
            // Prism's ShowDialog is modal and blocks until the new dialog closes, so the close
            // request comes first. SendReportViewModel's back command does the reverse, so the two
            // dialogs take turns instead of stacking.
            CloseDialog();
            _dialogService.ShowDialog("SendReportView");
        }

        public void OnDialogOpened(IDialogParameters parameters)
        {
            _dialogManagerService.RegisterDialog(this);
        }

        private async void OnDownloadReportCommand()
        {
            // A true result leaves this dialog open, while false closes it with Cancel.
            var result = await _downloadReportService.ShowDownloadReport();
            if (!result)
            {
                CloseDialog();
            }
        }
    }
}
