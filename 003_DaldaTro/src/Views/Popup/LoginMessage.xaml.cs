using System.Windows.Controls;

namespace DaldaTro.Views.Popup
{
    /// <summary>
    /// Interaction logic for LoginMessage.xaml
    /// </summary>
    public partial class LoginMessage : UserControl
    {
        public LoginMessage()
        {
            InitializeComponent();
        }
    }
}
