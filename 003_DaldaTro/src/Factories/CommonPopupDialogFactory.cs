/*
 * Shows the application's dialogs and messages and hands back what the user chose.
 * ShowSearchDialog picks a window class by the message's region name. ShowPopupDialog then applies
 * the message's optional title, size and data context, opens the window modally over the main
 * window and copies its result back into the same message. Toasts go out as events through the
 * shared event aggregator. Modal boxes, confirmations and the Windows Forms pickers block until
 * closed, and only toast and message-box work is marshalled to the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Windows;
using Prism.Events;
using DaldaTro.Interfaces.Common;
using DaldaTro.Models.PubSubEvents;
using DaldaTro.Models.Common;
using DaldaTro.Models.AVModels;
using DaldaTro.Views;
using System.IO;

namespace DaldaTro.Factories
{
    public class CommonPopupDialogFactory : ICommonPopupDialogFactory
    {
        /// <summary>
        /// local eventAggregator
        /// </summary>
        private IEventAggregator _eventAggregator;

        /// <summary>
        /// IDaldaTroResourceManager instance
        /// </summary>
        private IDaldaTroResourceManager _resourceManager;

        #region Constant strings

        /// <summary>
        /// Resource key of the format string used for an unknown region; string.Format passes the
        /// region name as its only argument.
        /// </summary>
        const string CommonPopupDialog_Message_ViewNotFound = "CommonPopupDialog_Message_ViewNotFound";

        #endregion

        #region Interface Implementation

        /// <summary>
        /// Initializes a new instance of the <see cref="CommonPopupDialogFactory"/> class.
        /// </summary>
        /// <param name="ea">The ea.</param>
        /// <param name="rm">The rm.</param>
        public CommonPopupDialogFactory(IEventAggregator ea, IDaldaTroResourceManager rm)
        {

            // The aggregator is handed to every view this class builds and carries the toast and
            // login-status events; the resource manager is only used for the unknown-region error
            // text.
            _eventAggregator = ea;
            _resourceManager = rm;
        }

        /// <summary>
        /// Shows the search dialog.
        /// </summary>
        /// <param name="message">The message contains dialog regional name and datacontext and dialog height and width.</param>
        public CommonPopupDialogMessage ShowSearchDialog(CommonPopupDialogMessage message)
        {
            // The region name picks the view class, and each case builds a fresh window, so no
            // window is reused between calls.
            switch (message.DialogRegion)
            {
                case "Extension":
                    ShowPopupDialog(message, new Extension(_eventAggregator));
                    break;
                case "Login":
                    ShowPopupDialog(message, new Login(_eventAggregator));
                    // ShowPopupDialog blocks until the login window closes, so this status event
                    // is published only afterwards, with EventValue true whatever the dialog
                    // result was.
                    _eventAggregator.GetEvent<BoolStatusEventMessage>().Publish(new BoolStatusEvent
                    {
                        EventName = "LoginStatusUpdate",
                        EventValue = true
                    });
                    break;
                case "USBManagerTools":
                    ShowPopupDialog(message, new USBManagerTools(_eventAggregator));
                    break;
                default:
                    // Any other region name, including null, throws before a window is created;
                    // for example, region "Settings" yields the localized not-found text formatted
                    // with "Settings".
                    throw new ArgumentException(string.Format(_resourceManager.GetResourceValue(CommonPopupDialog_Message_ViewNotFound), message.DialogRegion));
            }

            return message;
        }

        /// <summary>
        /// Shows the message dialog.
        /// </summary>
        /// <param name="header">The header.</param>
        /// <param name="message">The message.</param>
        /// <param name="notificationBoxIcon">The notification box icon.</param>
        public void ShowToastMessage(string header, string message, NotificationIcon notificationBoxIcon)
        {
            // A null message becomes empty; the header is not used, because the toast carries only
            // the message text, as its Title, plus the icon.
            if (message == null)
            {
                message = string.Empty;
            }
            // Invoke runs the publish on the UI thread and waits for it, so worker threads can
            // raise toasts; the null-conditional skips publishing when no aggregator was supplied.
            Application.Current.Dispatcher.Invoke(delegate
            {
                _eventAggregator?.GetEvent<ToastContentMessage>().Publish(new ToastMessageContent { Title = message, Icon = notificationBoxIcon });
            });
        }
        public void ShowModalMessage(string header, string message, NotificationIcon notificationBoxIcon)
        {
            MessageBoxImage icon = MessageBoxImage.Information;
            // Information and Warning are both shown as Exclamation, and any unlisted value falls
            // back to Information; Invoke below then blocks the caller until OK is pressed.
            switch (notificationBoxIcon)
            {
                case NotificationIcon.Error:
                    icon = MessageBoxImage.Hand;
                    break;
                case NotificationIcon.Information:
                    icon = MessageBoxImage.Exclamation;
                    break;
                case NotificationIcon.Question:
                    icon = MessageBoxImage.Question;
                    break;
                case NotificationIcon.Success:
                    icon = MessageBoxImage.Asterisk;
                    break;
                case NotificationIcon.Warning:
                    icon = MessageBoxImage.Exclamation;
                    break;
                default:
                    icon = MessageBoxImage.Information;
                    break;
            }
            Application.Current.Dispatcher.Invoke(delegate
            {
                System.Windows.MessageBox.Show(message, header, MessageBoxButton.OK, icon);
            });
        }

        /// <summary>
        /// Launch folder dialog
        /// </summary>
        public string SelectFolderDialog()
        {
            // A cancelled picker returns an empty string, as does an error while reading the path,
            // which is also reported as an error toast.
            System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
            System.Windows.Forms.DialogResult result = dialog.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    return dialog.SelectedPath;
                }
                catch (Exception ex)
                {
                    ShowToastMessage("Error", ex.Message, NotificationIcon.Error);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Launch file dialog
        /// </summary>
        public string SelectFileDialog()
        {
            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
            System.Windows.Forms.DialogResult result = dialog.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    // GetFullPath normalizes the chosen name; if it throws, the toast shows the
                    // exception text and the method falls through to return an empty string.
                    return Path.GetFullPath(dialog.FileName);
                }
                catch (Exception ex)
                {
                    ShowToastMessage("Error", ex.Message, NotificationIcon.Error);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// To open the multiple file dialog
        /// </summary>
        public List<string> OpenMultipleFileDialog()
        {
            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
            List<string> selectedFilePaths = new List<string>();
            dialog.Multiselect = true;
            // Starts in the user's Documents folder and allows several files; a cancel returns an
            // empty list rather than null.
            dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                foreach (string file in dialog.FileNames)
                {
                    selectedFilePaths.Add(Path.GetFullPath(file));
                }

            }

            return selectedFilePaths;
        }
        /// <summary>
        /// This method use for confirmation dialog
        /// </summary>
        public bool ShowConfirmationPopup(string header, string message, string noText, string yesText, int dialogWidth = 0x1b8, int dialogHeight = 200)
        {
            ConfirmationMessageContent content = new ConfirmationMessageContent
            {
                Title = header,
                Message = message,
                NoText = noText,
                YesText = yesText
            };
            ConfirmationView dailog = new ConfirmationView(_eventAggregator);
            dailog.Height = dialogHeight;
            dailog.Width = dialogWidth;
            dailog.DataContext = content;
            dailog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            dailog.Owner = Application.Current.MainWindow;
            dailog.ShowDialog();
            // ShowDialog blocks until the window closes; a window closed without setting
            // DialogResult leaves it null, which is reported as false.
            if (dailog.DialogResult.HasValue)
            {
                return dailog.DialogResult.Value;
            }
            return false;
        }

        /// <summary>
        /// Shows the file dialog with file name return
        /// </summary>
        public string SelectFileNameDialog()
        {
            // Unlike SelectFileDialog, this returns the picked name as the dialog gives it,
            // without GetFullPath; a cancel yields an empty string.
            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
            System.Windows.Forms.DialogResult result = dialog.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    return dialog.FileName;
                }
                catch (Exception ex)
                {
                    ShowToastMessage("Error", ex.Message, NotificationIcon.Error);
                }
            }
            return string.Empty;
        }
        #endregion

        #region Common methods

        /// <summary>
        /// Shows the popup dialog with the specified PopupWindow Values.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="dailog">The dailog.</param>
        private void ShowPopupDialog(CommonPopupDialogMessage message, Window dailog)
        {
            // Only a non-empty title, a given height or width and a non-null data context override
            // what the window already defines, so a message with none of these shows the view as
            // designed.
            if (!string.IsNullOrEmpty(message.DialogTitle))
            {
                dailog.Title = message.DialogTitle;
            }

            if (message.DialogHeight.HasValue)
            {
                dailog.Height = message.DialogHeight.Value;
            }

            if (message.DialogWidth.HasValue)
            {
                dailog.Width = message.DialogWidth.Value;
            }

            if (message.DataContext is null != true)
            {
                dailog.DataContext = message.DataContext;
            }

            // Centring on the main window and being owned by it keeps the modal dialog above that
            // window.
            dailog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            dailog.Owner = Application.Current.MainWindow;

            dailog.ShowDialog();

            // The nullable result is written back to the caller's message, and it is null when the
            // window closed without setting one.
            message.DialogResult = dailog.DialogResult;
        }
        #endregion
    }
}
