using Prism.Events;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using DaldaTro.Models.AVModels;
using DaldaTro.Models.PubSubEvents;

namespace DaldaTro.Views
{
    /// <summary>
    /// Interaction logic for ConfirmationView.xaml
    /// </summary>
    public partial class ConfirmationView : Window
    {
        #region Private Variables 

        /// <summary>
        /// Stays null when no aggregator is passed; then the modal open and close messages are
        /// simply not published.
        /// </summary>
        IEventAggregator _eventAggregator;
        #endregion
        public ConfirmationView(IEventAggregator ea)
        {
            InitializeComponent();
            this._eventAggregator = ea;
        }

        #region Private Methods

        /// <summary>
        /// Publishes "ModalOpenClose" so other subscribers know whether this dialog is on screen.
        /// </summary>
        private void SendPopupOpenCloseMessage(bool isOpen)
        {
            if (this._eventAggregator != null)
                this._eventAggregator.GetEvent<BoolStatusEventMessage>().Publish(new BoolStatusEvent() { EventName = "ModalOpenClose", EventValue = isOpen });
        }

        #endregion

        #region Events 

        /// <summary>
        /// Windows Loaded Event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Opening is reported on Loaded and closing on Closing, so every way the window closes
            // sends false.
            SendPopupOpenCloseMessage(true);
        }

        /// <summary>
        /// Windows Closing Event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            SendPopupOpenCloseMessage(false);
        }

        /// <summary>
        /// Window mouse event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, so other buttons are ignored.
            if (e.ChangedButton == MouseButton.Left)
                this.DragMove();
        }

        /// <summary>
        /// no Button click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NoButton_Click(object sender, RoutedEventArgs e)
        {
            // DialogResult can only be set when the window was opened with ShowDialog, otherwise
            // it throws.
            this.DialogResult = false;
            this.Close();
        }


        /// <summary>
        /// Yes Button Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void YesButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }
        #endregion
    }
}
