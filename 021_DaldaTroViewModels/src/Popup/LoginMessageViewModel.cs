/*
 * Backs a plain message dialog with no services or state. Its close command reports OK, it can
 * always close, and opening and closing do nothing. Unlike the email dialogs, it never registers
 * with the dialog manager.
 */
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services.Dialogs;

namespace DaldaTro.ViewModels.Popup
{
    public class LoginMessageViewModel : BindableBase, IDialogAware
    {

        public DelegateCommand CloseDialogCommand { get; }
        public string Title { get; }
        

        public LoginMessageViewModel()
        {
            CloseDialogCommand = new DelegateCommand(CloseDialog);
        }
        

        public event System.Action<IDialogResult> RequestClose;
        private void CloseDialog()
        {
            RequestClose?.Invoke(new DialogResult(ButtonResult.OK));
        }
        public bool CanCloseDialog()
        {
            return true;
        }
        public void OnDialogClosed()
        {
        }
        public void OnDialogOpened( IDialogParameters parameters)
        {
        }
    }
}
