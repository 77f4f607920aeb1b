/*
 * Declares the UI's dialog service: search, toast and modal notifications, file and folder
 * pickers, and a confirmation prompt. Pickers return a path string or a list of paths, and the
 * search dialog takes a message and returns one of the same type.
 */
using System.Collections.Generic;
using DaldaTro.Models.Common;

namespace DaldaTro.Interfaces.Common
{
    public interface ICommonPopupDialogFactory
    {
        CommonPopupDialogMessage ShowSearchDialog(CommonPopupDialogMessage message);
        void ShowToastMessage(string header, string message, NotificationIcon notificationBoxIcon);
        void ShowModalMessage(string header, string message, NotificationIcon notificationBoxIcon);
        string SelectFileDialog();
        string SelectFolderDialog();
        List<string> OpenMultipleFileDialog();
        string SelectFileNameDialog();
        /// <summary>
        /// Callers that omit the size get a 440 by 200 dialog, and the choice comes back as a bool.
        /// </summary>
        bool ShowConfirmationPopup(string header, string message, string noText, string yesText, int dialogWidth = 440, int dialogHeight = 200);
    }
}
