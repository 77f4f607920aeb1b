/*
 * Side menu control that gives the home entry keyboard focus when it is created and opens help
 * desk web pages from its two click handlers.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

namespace DaldaTro.Views
{
    /// <summary>
    /// Interaction logic for LeftSideMenu.xaml
    /// </summary>
    public partial class LeftSideMenu : UserControl
    {
        #region Private variable 
        private const string Help_Center_Url = "Help_Center_Url";
        private const string Contact_Support_Email = "Contact_Support_Email";
        #endregion

        public LeftSideMenu()
        {
            InitializeComponent();
            // Focus is set after InitializeComponent because mnuHome exists only once the XAML has
            // been loaded.
            this.mnuHome.Focus();
        }

        #region Events 

        /// <summary>
        /// Help center Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SendMail(object sender, RoutedEventArgs e)
        {
            // Opens the help desk's new-request page through Process.Start.
            Process.Start("https://helpdesk.example/hc/en-us/requests/new");
        }

        private void ContactUs(object sender, RoutedEventArgs e)
        {
            // Opens the help desk's main page through Process.Start.
            Process.Start("https://helpdesk.example/hc/en-us");
        }

        #endregion
    }
}
