using System.Windows.Controls;

namespace DaldaTro.Views.Popup
{
    /// <summary>
    /// Interaction logic for CheckEmailView.xaml
    /// </summary>
    public partial class CheckEmailView : UserControl
    {
        public CheckEmailView()
        {
            InitializeComponent();
        }
    }
}
