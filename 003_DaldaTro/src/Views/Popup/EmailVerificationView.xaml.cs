using System.Windows;
using System.Windows.Controls;
using DaldaTro.ViewModels.Popup;

namespace DaldaTro.Views.Popup
{
    /// <summary>
    /// Interaction logic for EmailVerificationView.xaml
    /// </summary>
    public partial class EmailVerificationView : UserControl
    {
        public EmailVerificationView()
        {
            InitializeComponent();
            this.DataContextChanged += EmailVerificationView_DataContextChanged;
        }

        /// <summary>
        /// A code that arrives by deep link is written into the box; the user confirms it with Verify.
        /// </summary>
        private void EmailVerificationView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is EmailVerificationViewModel viewModel)
            {
                viewModel.OnCodeUpdated += code => Dispatcher.Invoke(() => txtCode.Text = code);
            }
        }

        private void Verify_Click(object sender, RoutedEventArgs e)
        {
            (this.DataContext as EmailVerificationViewModel)?.HandleVerificationCode(txtCode.Text);
        }
    }
}
