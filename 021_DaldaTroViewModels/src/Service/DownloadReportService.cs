/*
 * Shows four report-related dialogs and turns the user's choice in each into a bool. Each public
 * method awaits a private helper, which opens a named Prism dialog with empty parameters. The
 * helper adapts that dialog's close callback into a Task through a TaskCompletionSource. The
 * public method then maps ButtonResult.OK to true and every other result to false. The only shared
 * state is the injected dialog service, so the methods can be called in any order.
 */
using Prism.Services.Dialogs;
using System.Threading.Tasks;
using DaldaTro.Interfaces.Services;

namespace DaldaTro.ViewModels.Service
{
    public class DownloadReportService : IDownloadReportService
    {
        /// <summary>
        /// Set once by the constructor and used by every helper to open views by their registered
        /// name.
        /// </summary>
        private IDialogService _dialogService;

        public DownloadReportService(IDialogService dialogService)
        {
            _dialogService = dialogService;
        }

        /// <summary>
        /// Returns true only when the dialog closes with OK; Cancel, Abort, None or any other
        /// result yields false.
        /// </summary>
        public async Task<bool> ShowDownloadReport()
        {
            var result = await ShowDownloadReportDialog();
            if (result == ButtonResult.OK)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Uses the same OK-to-true mapping as ShowDownloadReport, but for the end-of-session
        /// dialog.
        /// </summary>
        public async Task<bool> ShowDownloadReportEndSession()
        {
            var result = await ShowDownloadReportEndSessionDialog(); 
            if(result == ButtonResult.OK) { 
                return true;
            }
            return false;
        }

        public async Task<bool> ShowDownloadReportFailed()
        {
            var result = await ShowDownloadReportFailedDialog();
            if (result == ButtonResult.OK)
            {
                return true;
            }
            return false;
        }

        public async Task<bool> ShowDownloadReportSuccess()
        {
            var result = await ShowDownloadReportSuccessDialog();
            if (result == ButtonResult.OK)
            {
                return true;
            }
            return false;
        }

        Task<ButtonResult> ShowDownloadReportDialog()
        {
            // The task stays pending until the dialog's close callback completes it, so the
            // awaiting caller resumes only after the user closes the view.
            TaskCompletionSource<ButtonResult> taskCompletionSource = new TaskCompletionSource<ButtonResult>();
            DialogParameters parameters = new DialogParameters();
            _dialogService.ShowDialog("DownloadReportView", parameters, (r) =>
            {
                // TrySetResult rather than SetResult, so a repeated callback cannot throw once the
                // task has already completed.
                taskCompletionSource.TrySetResult(r.Result);
            });
            return taskCompletionSource.Task;
        }

        Task<ButtonResult> ShowDownloadReportEndSessionDialog()
        {
            TaskCompletionSource<ButtonResult> taskCompletionSource = new TaskCompletionSource<ButtonResult>();
            DialogParameters parameters = new DialogParameters();
            _dialogService.ShowDialog("DownloadReportEndSession", parameters, (r) =>
            {
                taskCompletionSource.TrySetResult(r.Result);
            });
            return taskCompletionSource.Task;
        }

        Task<ButtonResult> ShowDownloadReportFailedDialog()
        {
            TaskCompletionSource<ButtonResult> taskCompletionSource = new TaskCompletionSource<ButtonResult>();
            DialogParameters parameters = new DialogParameters();
            _dialogService.ShowDialog("DownloadReportFailedView", parameters, (r) =>
            {
                taskCompletionSource.TrySetResult(r.Result);
            });
            return taskCompletionSource.Task;
        }

        Task<ButtonResult> ShowDownloadReportSuccessDialog()
        {
            
            TaskCompletionSource<ButtonResult> taskCompletionSource = new TaskCompletionSource<ButtonResult>();
            DialogParameters parameters = new DialogParameters();
            _dialogService.ShowDialog("DownloadReportSuccessView", parameters, (r) =>
            {
                taskCompletionSource.TrySetResult(r.Result);
            });
            return taskCompletionSource.Task;
        }
    }
}
