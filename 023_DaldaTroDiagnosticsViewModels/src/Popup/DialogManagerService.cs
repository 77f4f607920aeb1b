/*
 * Keeps a list of open dialogs so they can all be closed at once. Dialogs register and unregister
 * themselves, and a dialog registered twice is kept as two entries.
 */
using System.Collections.Generic;
using System.Linq;

namespace DaldaTro.Diagnostics.ViewModels.Popup
{
    public class DialogManagerService : IDialogManagerService
    {
        #region Private Fields


        private readonly List<IClosableDialog> _openDialogs = new List<IClosableDialog>();

        #endregion Private Fields

        #region Public Methods

        public void RegisterDialog(IClosableDialog dialog)
        {
            _openDialogs.Add(dialog);
        }

        public void UnregisterDialog(IClosableDialog dialog)
        {
            _openDialogs.Remove(dialog);
        }

        public void CloseAllDialogs()
        {
            // Iterating over a copy lets CloseDialog call UnregisterDialog without changing the
            // list being enumerated.
            foreach (var dialog in _openDialogs.ToList())
            {
                dialog.CloseDialog();
            }

            _openDialogs.Clear();
        }

        #endregion Public Methods
    }
}
