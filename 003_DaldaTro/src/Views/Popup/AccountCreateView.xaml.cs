using System.Windows.Controls;
using System.Windows;
using DaldaTro.ViewModels.Popup;

namespace DaldaTro.Views.Popup
{
    /// <summary>
    /// Interaction logic for AccountCreateView.xaml
    /// </summary>
    public partial class AccountCreateView : UserControl
    {
        public AccountCreateView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A PasswordBox cannot be bound, so the password is handed to the view model here.
        /// </summary>
        private void txtPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            (this.DataContext as AccountCreateViewModel).Password = txtPassword.Password;
        }
    }
}
