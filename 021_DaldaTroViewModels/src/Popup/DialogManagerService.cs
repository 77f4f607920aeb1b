/*
 * Keeps a list of the dialog view models that are currently open. Each dialog adds itself in
 * OnDialogOpened and removes itself in OnDialogClosed, so the app can close them all at once or
 * route a verification code to an open dialog.
 */
using System.Collections.Generic;
using System.Linq;

namespace DaldaTro.ViewModels.Popup
{
    public class DialogManagerService : IDialogManagerService
    {
        private readonly List<IClosableDialog> _openDialogs = new List<IClosableDialog>();

        public void RegisterDialog(IClosableDialog dialog)
        {
            _openDialogs.Add(dialog);
        }

        public void UnregisterDialog(IClosableDialog dialog)
        {
            // List.Remove drops only the first match, so a dialog registered twice stays listed
            // once after this call.
            _openDialogs.Remove(dialog);
        }

        public void CloseAllDialogs()
        {
            // The loop runs over a copy because closing a dialog leads to its OnDialogClosed,
            // which can remove it from the list during the loop. Clear afterwards drops any
            // entries that did not unregister.
            foreach (var dialog in _openDialogs.ToList())
            {
                dialog.CloseDialog();
            }
            _openDialogs.Clear();
        }

        public bool HandleVerificationcode(string code)
        {
            foreach (var dialog in _openDialogs.ToList())
            {
                // Only the first EmailVerificationViewModel found receives the code. A false
                // return means none is open.
                if (dialog is EmailVerificationViewModel viewModel)
                {
                    viewModel.UpdateVerificationCode(code);
                    return true;
                }
            }
            return false;
        }
    }
}
