using System.Windows.Controls;

namespace DaldaTro.Views.Popup
{
    /// <summary>
    /// Interaction logic for SendReportView.xaml
    /// </summary>
    public partial class SendReportView : UserControl
    {
        public SendReportView()
        {
            InitializeComponent();
        }
    }
}
