using System.Windows;
using System.Windows.Controls;
namespace DaldaTro.Views
{
    /// <summary>
    /// Interaction logic for UCIdentityActivate.xaml
    /// </summary>
    public partial class UCIdentityActivate : UserControl
    {
        #region Private Variables 

        /// <summary>
        /// Lets the first DataContext change through without showing the banner.
        /// </summary>
        private bool _isFirstTime = true;
        #endregion

        public UCIdentityActivate()
        {
            InitializeComponent();
        }

        #region Events 

        /// <summary>
        /// For Data Context Changes Of Notification Control View.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NotificationControlView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The first change only assigns the initial context; every later change shows the
            // banner.
            if (_isFirstTime)
            {
                _isFirstTime = false;
                return;
            }

            // Making it visible starts its five-second hide timer.
            notificationControlView.Visibility = Visibility.Visible;
        }


        #endregion
    }
}
