/*
 * Confirmation dialog for ending a report download session. End session closes with OK, while both
 * Cancel and the close button close with Cancel, so the caller tells the choices apart by
 * ButtonResult. It registers with the shared dialog manager while open and unregisters when
 * closed. IsLoading starts false, and nothing in this class changes it.
 */
using System;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using System.Windows.Input;

namespace DaldaTro.ViewModels.Popup;

public class DownloadReportEndSessionModel : BindableBase, IDialogAware, IClosableDialog
{
    private readonly IDialogManagerService _dialogManagerService;
    public DelegateCommand CloseDialogCommand { get; }
    public string Title { get; }
    private bool isLoading;
    public bool IsLoading
    {
        get { return isLoading; }
        set { SetProperty(ref isLoading, value); }
    }

    public event Action<IDialogResult> RequestClose;

    public ICommand CancelCommand
    {
        get
        {
            // A new command is built on every read. CancelCommand and CloseDialogCommand produce
            // the same Cancel result.
            return new DelegateCommand(OnCancel);
        }
    }

    public ICommand EndSessionCommand
    {
        get
        {
            return new DelegateCommand(OnEndSession);
        }
    }


    public DownloadReportEndSessionModel(IDialogManagerService dialogManagerService)
    {
        CloseDialogCommand = new DelegateCommand(CloseDialog);
        _dialogManagerService = dialogManagerService;
        IsLoading = false;
    }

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

    private void OnCancel()
    {
        RequestClose?.Invoke(new DialogResult(ButtonResult.Cancel));
    }

    private void OnEndSession()
    {
        // OK here means the user chose to end the session, and the opener reads that from the
        // dialog result.
        RequestClose?.Invoke(new DialogResult(ButtonResult.OK));
    }


}
