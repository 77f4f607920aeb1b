using System.Windows.Controls;

namespace DaldaTro.Views.Popup
{
    /// <summary>
    /// Interaction logic for DownloadReportView.xaml
    /// </summary>
    public partial class DownloadReportView : UserControl
    {
        public DownloadReportView()
        {
            InitializeComponent();
        }
    }
}
