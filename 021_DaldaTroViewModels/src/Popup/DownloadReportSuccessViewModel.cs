/*
 * Dialog shown after a report download succeeds. It registers with the shared dialog manager while
 * open and unregisters when closed. Closing it gives OK, unlike most dialogs here, which close
 * with Cancel.
 */
using System;
using System.Windows.Input;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services.Dialogs;

namespace DaldaTro.ViewModels.Popup;

public class DownloadReportSuccessViewModel : BindableBase, IDialogAware, IClosableDialog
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

    public ICommand OpenFolderCommand
    {
        get
        {
            // A new command is built on every read of the property.
            return new DelegateCommand(OnOpenFolder);
        }
    }

    public DownloadReportSuccessViewModel(IDialogManagerService dialogManagerService)
    {
        CloseDialogCommand = new DelegateCommand(CloseDialog);
        _dialogManagerService = dialogManagerService;
        IsLoading = false;
    }

    public void CloseDialog()
    {
        // OK is the only result this dialog produces.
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

    private void OnOpenFolder()
    {
    }


}
