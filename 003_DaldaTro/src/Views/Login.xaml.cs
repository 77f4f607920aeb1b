using Prism.Events;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using DaldaTro.Models.AVModels;
using DaldaTro.Models.PubSubEvents;
using DaldaTro.ViewModels;

namespace DaldaTro.Views
{
    /// <summary>
    /// Interaction logic for Login.xaml
    /// </summary>
    public partial class Login : Window
    {
        #region Private Variables 

        /// <summary>
        /// Stays null when no aggregator is passed; then the modal open and close messages are not
        /// published.
        /// </summary>
        IEventAggregator _eventAggregator;
        /// <summary>
        /// The first DataContext change is the initial assignment, so the banner must stay
        /// collapsed.
        /// </summary>
        private bool _isFirstTime = true;
        #endregion

        public Login(IEventAggregator ea)
        {
            InitializeComponent();
            this._eventAggregator = ea;
        }
        #region Events 

        /// <summary>
        /// Close Button Click Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Closebtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Publishes "ModalOpenClose" so other subscribers know the sign-in window is open.
        /// </summary>
        private void SendPopupOpenCloseMessage(bool isOpen)
        {
            if (this._eventAggregator != null)
                this._eventAggregator.GetEvent<BoolStatusEventMessage>().Publish(new BoolStatusEvent() { EventName = "ModalOpenClose", EventValue = isOpen });
        }


        /// <summary>
        /// Windows Loaded Event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The DataContext must already be a LoginViewModel here, since CloseScreen is
            // subscribed on load.
            SendPopupOpenCloseMessage(true);
            (this.DataContext as LoginViewModel).CloseScreen += Login_CloseScreen;
        }
        /// <summary>
        /// Close The Screen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Login_CloseScreen(object sender, EventArgs e)
        {
            // Closing through Close() means Window_Closing runs and still publishes false.
            this.Close();
        }

        /// <summary>
        /// Windows Closing Event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Runs for the close button, CloseScreen and any other close path alike.
            SendPopupOpenCloseMessage(false);
        }

        /// <summary>
        /// Window mouse event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down.
            if (e.ChangedButton == MouseButton.Left)
                this.DragMove();
        }

        /// <summary>
        /// For Data Context Changes Of Notification Control View.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NotificationControlView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The first change only sets the initial context, and later changes mean a new
            // notification.
            if (_isFirstTime)
            {
                _isFirstTime = false;
                return;
            }

            // Showing the banner starts its five-second hide timer.
            notificationControlView.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// For Password Changed Event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            (this.DataContext as LoginViewModel).Password = txtPassword.Password;
        }
        #endregion
    }
}
