using System.Windows.Controls;
using System.Windows;
using DaldaTro.ViewModels.Popup;

namespace DaldaTro.Views.Popup
{
    /// <summary>
    /// Interaction logic for ResetPasswordView.xaml
    /// </summary>
    public partial class ResetPasswordView : UserControl
    {
        public ResetPasswordView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A PasswordBox cannot be bound, so the password is handed to the view model here.
        /// </summary>
        private void txtPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            (this.DataContext as ResetPasswordViewModel).Password = txtPassword.Password;
        }

        private void txtConfirmPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            (this.DataContext as ResetPasswordViewModel).ConfirmPassword = txtConfirmPassword.Password;
        }
    }
}
