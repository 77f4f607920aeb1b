/*
 * Central helper for modal UI: app popup windows, WPF message boxes, a yes/no confirmation view,
 * and WinForms folder and file pickers. Popups are picked by the string in
 * CommonPopupDialogMessage.DialogRegion and share ShowPopupDialog, which owns sizing, centering
 * over the main window and copying the dialog result back into the message. Every dialog blocks
 * until the user closes it. Cancelled pickers give string.Empty, an empty list or null, depending
 * on the method.
 */
using Prism.Events;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using DaldaTro.Diagnostics.Interfaces.Common;
using DaldaTro.Diagnostics.Models.Common;
using DaldaTro.Diagnostics.Views;
using Usb = System.Windows.Forms;

namespace DaldaTro.Factories
{
    public class CommonPopupDialogFactory : ICommonPopupDialogFactory
    {
        IEventAggregator _eventAggregator;
        IDaldaTroResourceManager _resourceManager;

        #region Message Constants
        /// <summary>
        /// Resource key whose text is a format string with {0} for the unknown region name.
        /// </summary>
        const string CommonPopupDialog_Message_ViewNotFound = "CommonPopupDialog_Message_ViewNotFound";
        #endregion

        public CommonPopupDialogFactory(IEventAggregator ea, IDaldaTroResourceManager rm)
        {
            _eventAggregator = ea;
            _resourceManager = rm;
        }

        /// <summary>
        /// The region "UCSendReport" opens UDSendSupportReportPopup, not the UCSendReport control.
        /// The same message object comes back with DialogResult filled in. Any other region throws
        /// ArgumentException with the localized text, for example a region "Foo" appears in place
        /// of {0}.
        /// </summary>
        public CommonPopupDialogMessage ShowSearchDialog(CommonPopupDialogMessage message)
        {
            switch (message.DialogRegion)
            {
                case "UCSendReport":
                    ShowPopupDialog(message, new UDSendSupportReportPopup(_eventAggregator));
                    break;
                case "Messagebox":
                    ShowPopupDialog(message, new Messagebox(_eventAggregator));
                    break;
                default:
                    throw new ArgumentException(string.Format(_resourceManager.GetResourceValue(CommonPopupDialog_Message_ViewNotFound), message.DialogRegion));
            }

            return message;
        }
        /// <summary>
        /// Maps the app's NotificationIcon to the matching MessageBoxImage. Any unmapped value
        /// falls back to Information.
        /// </summary>
        public void ShowModalMessage(string header, string message, NotificationIcon notificationBoxIcon)
        {
            MessageBoxImage imageType = MessageBoxImage.Information;
            switch (notificationBoxIcon)
            {
                case NotificationIcon.Error:
                    imageType = MessageBoxImage.Error;
                    break;
                case NotificationIcon.Exclaimation:
                    imageType = MessageBoxImage.Exclamation;
                    break;
                case NotificationIcon.Question:
                    imageType = MessageBoxImage.Question;
                    break;
                case NotificationIcon.Information:
                    imageType = MessageBoxImage.Information;
                    break;
                case NotificationIcon.Warning:
                    imageType = MessageBoxImage.Warning;
                    break;
                default:
                    imageType = MessageBoxImage.Information;
                    break;

            }

            // Invoke runs the box on the UI thread, so callers on worker threads can use this
            // method. The caller stays blocked until the box is dismissed.
            Application.Current.Dispatcher.Invoke(() =>
            {
                MessageBox.Show(message, header, MessageBoxButton.OK, imageType);
            });
        }
        /// <summary>
        /// Returns the chosen folder path, or string.Empty when the picker is cancelled.
        /// </summary>
        public string SelectFolderDialog()
        {
            Usb::FolderBrowserDialog folderDlg = new Usb.FolderBrowserDialog();
            if (folderDlg.ShowDialog() == Usb.DialogResult.OK)
            {
                try
                {
                    return folderDlg.SelectedPath;
                }
                catch (Exception ex)
                {
                    string exceptionallMessge = ex.Message;
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// Returns the chosen file as an absolute path normalized by Path.GetFullPath, or
        /// string.Empty on cancel.
        /// </summary>
        public string SelectFileDialog()
        {
            Usb::OpenFileDialog fileDlg = new Usb.OpenFileDialog();
            if (fileDlg.ShowDialog() == Usb.DialogResult.OK)
            {
                try
                {
                    return Path.GetFullPath(fileDlg.FileName);
                }
                catch (Exception ex)
                {
                    string exceptionallMessge = ex.Message;
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// The picker starts in the user's Personal (documents) folder. Cancelling returns an empty
        /// list, never null.
        /// </summary>
        public List<string> OpenMultipleFileDialog()
        {
            Usb.OpenFileDialog openFileDialog = new Usb.OpenFileDialog();
            List<string> getPaths = new List<string>();
            openFileDialog.Multiselect = true;
            openFileDialog.InitialDirectory =
                Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            if (openFileDialog.ShowDialog() == Usb.DialogResult.OK)
            {
                
                foreach (string files in openFileDialog.FileNames)
                {
                    getPaths.Add(Path.GetFullPath(files));
                }
            }
            return getPaths;
        }

        /// <summary>
        /// Shows ConfirmationView bound to a ConfirmationMessageContent and returns true only when
        /// the view sets DialogResult to true. Default size is 440 by 200.
        /// </summary>
        public bool ShowConfirmationPopup(string header,
               string message, string noText, string yesText, int dialogWidth = 440, int dialogHeight = 200)
        {

            ConfirmationMessageContent confirmationMessageContent = new ConfirmationMessageContent
            {
                Title = header,
                Message = message,
                NoText = noText,
                YesText = yesText,
            };
            Views.ConfirmationView confirmationView = new Views.ConfirmationView(_eventAggregator);
            confirmationView.Height = dialogHeight;
            confirmationView.Width = dialogWidth;
            confirmationView.DataContext = confirmationMessageContent;
            confirmationView.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            confirmationView.Owner = Application.Current.MainWindow;
            confirmationView.ShowDialog();

            // Closing the view without setting DialogResult leaves it null, which is treated as
            // "no" (false).
            if (confirmationView.DialogResult.HasValue)
                return confirmationView.DialogResult.Value;
            return false;
        }

        /// <summary>
        /// Unlike SelectFileDialog, the path is returned exactly as the picker gave it, without
        /// GetFullPath. Cancel gives string.Empty.
        /// </summary>
        public string SelectFileNameDialog()
        {
            Usb.OpenFileDialog fileDlg = new Usb.OpenFileDialog();
            if (fileDlg.ShowDialog() == Usb.DialogResult.OK)
            {
                try
                {
                    return fileDlg.FileName;
                }
                catch (Exception ex)
                {
                    string exceptionallMessge = ex.Message;
                }
            }
            return string.Empty;
        }


        #region Utility Methods

        /// <summary>
        /// Each optional setting in the message overrides the window only when it is present. For
        /// example, a null or empty DialogTitle keeps the title set in the window's XAML.
        /// </summary>
        private void ShowPopupDialog(CommonPopupDialogMessage message, Window dailog)
        {
            if (!string.IsNullOrEmpty(message.DialogTitle))
                dailog.Title = message.DialogTitle;

            if (message.DialogHeight.HasValue)
                dailog.Height = message.DialogHeight.Value;

            if (message.DialogWidth.HasValue)
                dailog.Width = message.DialogWidth.Value;

            if (message.DataContext != null)
                dailog.DataContext = message.DataContext;

            dailog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // Owning the window by MainWindow lets CenterOwner take effect and keeps the popup
            // above the main window.
            dailog.Owner = Application.Current.MainWindow;
            dailog.ShowDialog();
            // DialogResult is read only after ShowDialog returns, so it is the value the popup set
            // before closing, or null.
            message.DialogResult = dailog.DialogResult;
        }
        #endregion

        #region OpenFileDialogname
        /// <summary>
        /// The filter uses the WinForms "Description|*.ext" syntax. Unlike the other pickers,
        /// cancelling returns null rather than string.Empty.
        /// </summary>
        public string OpenFileDialog_file(string filter)
        {
            Usb.OpenFileDialog openFileDialog = new Usb.OpenFileDialog()
            {
                Filter = filter
            };
            if (openFileDialog.ShowDialog() == Usb.DialogResult.OK)
            {
                return openFileDialog.FileName;
            }
            else
            {
                return null;
            }
        }
        #endregion
    }
}
