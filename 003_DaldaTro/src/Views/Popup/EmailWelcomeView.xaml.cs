using System.Windows.Controls;

namespace DaldaTro.Views.Popup
{
    /// <summary>
    /// Interaction logic for EmailWelcomeView.xaml
    /// </summary>
    public partial class EmailWelcomeView : UserControl
    {
        public EmailWelcomeView()
        {
            InitializeComponent();
        }
    }
}
