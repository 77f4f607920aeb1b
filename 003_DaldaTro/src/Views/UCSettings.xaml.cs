using System.Windows;
using System.Windows.Controls;
using DaldaTro.ViewModels;

namespace DaldaTro.Views
{
    /// <summary>
    /// Interaction logic for UCSettings.xaml
    /// </summary>
    public partial class UCSettings : UserControl
    {
        public UCSettings()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A PasswordBox cannot be bound, so the proxy password is handed to the view model here.
        /// </summary>
        private void txtProxyPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            (this.DataContext as SettingsViewModel).ProxyPassword = txtProxyPassword.Password;
        }
    }
}
