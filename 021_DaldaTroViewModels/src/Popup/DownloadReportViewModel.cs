/*
 * Runs the report-download dialog. Generate shows a loading state for a fixed three seconds, then
 * reports success through IDownloadReportService and closes. Back or close during loading asks the
 * service for an end-session confirmation and closes if the user confirms. A one-permit semaphore
 * and the isAborted flag make the two paths exclusive, so whichever enters its guarded block first
 * decides the outcome.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using DaldaTro.ViewModels.Service;

namespace DaldaTro.ViewModels.Popup;

public class DownloadReportViewModel : BindableBase, IDialogAware, IClosableDialog
{
    private readonly IDialogManagerService _dialogManagerService;
    private readonly IDownloadReportService _downloadReportService;
    public DelegateCommand CloseDialogCommand { get; }
    public string Title { get; }
    private bool isLoading;
    public bool IsLoading
    {
        get { return isLoading; }
        set { SetProperty(ref isLoading, value); }
    }
    /// <summary>
    /// 0 means undecided, 1 means the success path was taken, and 2 means the user ended the
    /// session.
    /// </summary>
    private int isAborted;

    public event Action<IDialogResult> RequestClose;

    public ICommand GenerateReportCommand
    {
        get
        {
            return new DelegateCommand(OnGenerateReport);
        }
    }

    public ICommand BackButtonCommand
    {
        get
        {
            return new DelegateCommand(OnUserAbort);
        }
    }

    /// <summary>
    /// Holds a single permit, so the success block and the end-session confirmation never run at
    /// the same time.
    /// </summary>
    private readonly SemaphoreSlim _semaphore = new(1);
    public DownloadReportViewModel(IDialogManagerService dialogManagerService, IDownloadReportService downloadReportService)
    {
        // The close button uses the same abort logic as Back, so closing during loading also asks
        // for confirmation.
        CloseDialogCommand = new DelegateCommand(OnUserAbort);
        _dialogManagerService = dialogManagerService;
        _downloadReportService = downloadReportService;
        IsLoading = false;
        isAborted = 0;
    }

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
    }

    private async void OnGenerateReport()
    {
        IsLoading = true;
        // This is a fixed wait. Loading is cleared before the semaphore is taken, so a Back or
        // close that arrives after this point takes the plain Cancel path.
        await Task.Delay(3000);
        IsLoading = false;
        await _semaphore.WaitAsync();
        try
        {
            // If the user confirmed ending the session while this run waited on the semaphore,
            // isAborted is 2 and nothing more happens. For example: Back at 2 s, the delay ends at
            // 3 s and the run waits, the user confirms at 4 s, and this check then sees 2 and
            // skips.
            if (isAborted == 0)
            {
                isAborted = 1;
                await _downloadReportService.ShowDownloadReportSuccess();
                CloseDialog();
            }
        }
        finally
        {
            _semaphore.Release();
        }
    }

    private async void OnUserAbort()
    {
        // When nothing is loading, the dialog closes with Cancel right away, with no confirmation.
        if (IsLoading)
        {
            await _semaphore.WaitAsync();
            try
            {
                var res = await _downloadReportService.ShowDownloadReportEndSession();
                // If the user declines, isAborted stays 0, and a waiting generate run goes on to
                // report success once the semaphore is released.
                if (res)
                {
                    isAborted = 2;
                    IsLoading = false;
                    RequestClose?.Invoke(new DialogResult(ButtonResult.OK));
                }
            }
            finally
            {
                _semaphore.Release();
            }
        }
        else
        {
            RequestClose?.Invoke(new DialogResult(ButtonResult.Cancel));
        }
    }
}
