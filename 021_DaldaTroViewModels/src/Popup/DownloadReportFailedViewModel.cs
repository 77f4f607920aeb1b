/*
 * Dialog shown when a report download fails. Try again closes it with OK, while the close button
 * gives Cancel, so the opener decides whether to retry by the button result. It registers with the
 * shared dialog manager while open and unregisters when closed.
 */
using System;
using System.Windows.Input;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services.Dialogs;

namespace DaldaTro.ViewModels.Popup;

public class DownloadReportFailedViewModel : BindableBase, IDialogAware, IClosableDialog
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

    public ICommand TryAgainCommand
    {
        get
        {
            // A new command is built on every read of the property.
            return new DelegateCommand(OnTryAgain);
        }
    }

    public DownloadReportFailedViewModel(IDialogManagerService dialogManagerService)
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

    private void OnTryAgain()
    {
        // OK from this dialog means retry, not success, and callers must read it that way.
        RequestClose?.Invoke(new DialogResult(ButtonResult.OK));
    }


}
