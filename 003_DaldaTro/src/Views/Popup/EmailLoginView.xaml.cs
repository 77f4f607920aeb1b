using System.Windows.Controls;

namespace DaldaTro.Views.Popup
{
    /// <summary>
    /// Interaction logic for EmailLoginView.xaml
    /// </summary>
    public partial class EmailLoginView : UserControl
    {
        public EmailLoginView()
        {
            InitializeComponent();
        }
    }
}
