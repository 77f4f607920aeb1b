using System.Collections.Generic;
using DaldaTro.Diagnostics.Models.Common;

namespace DaldaTro.Diagnostics.Interfaces.Common
{
    /// <summary>
    /// Dialog abstraction so the diagnostics view models never touch windows directly.
    /// </summary>
    public interface ICommonPopupDialogFactory
    {
        /// <summary>
        /// Opens the window named by DialogRegion and returns the message with DialogResult set.
        /// </summary>
        CommonPopupDialogMessage ShowSearchDialog(CommonPopupDialogMessage message);
        void ShowModalMessage(string header, string message, NotificationIcon notificationBoxIcon);
        string SelectFolderDialog();
        string SelectFileDialog();
        List<string> OpenMultipleFileDialog();
        bool ShowConfirmationPopup(string header, string message, string noText, string yesText, int dialogWidth = 440, int dialogHeight = 200);
        string SelectFileNameDialog();
        string OpenFileDialog_file(string filter);
    }
}
