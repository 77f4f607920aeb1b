/*
 * Declares a dialog's close hook and a service that registers open dialogs, closes them all and
 * forwards verification codes.
 */
using Prism.Services.Dialogs;

namespace DaldaTro.ViewModels.Popup
{
    public  interface IClosableDialog
    {
        void CloseDialog();
    }

    public interface IDialogManagerService
    {
        void CloseAllDialogs();
        void RegisterDialog(IClosableDialog dialog);
        void UnregisterDialog(IClosableDialog dialog);
        bool HandleVerificationcode(string code);
    }
}
