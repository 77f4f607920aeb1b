using System;
using System.Timers;
using System.Windows;
using System.Windows.Controls;

namespace DaldaTro.Views
{
    /// <summary>
    /// Interaction logic for NotificationControlView.xaml
    /// </summary>
    public partial class NotificationControlView : UserControl
    {
        #region Private Variable 
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, not the UI thread.
        /// </summary>
        System.Timers.Timer _timer = new System.Timers.Timer();
        #endregion

        public NotificationControlView()
        {
            InitializeComponent();
            _timer.Elapsed += _timer_Elapsed;
            // 5000 ms, so the banner hides itself five seconds after it is shown.
            _timer.Interval = 5000;
        }

        #region Event Handlers 

        /// <summary>
        /// Close Button Click Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Closebtn_Click(object sender, RoutedEventArgs e)
        {
            // The timer is stopped so a pending tick does not fire later.
            this.Visibility = Visibility.Collapsed;
            _timer.Stop();
        }

        /// <summary>
        /// Timer Elapsed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Visibility may only be set on the UI thread, so the change is marshalled through the
            // dispatcher.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                this.Visibility = Visibility.Collapsed;
                // Stopping here makes the timer one-shot per showing.
                _timer.Stop();
            }));
        }

        /// <summary>
        /// Is Visible Changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Each time the banner becomes visible, the countdown starts.
            if (this.Visibility == Visibility.Visible)
                _timer.Start();
        }
        #endregion
    }
}
