/*
 * Popup view whose content is defined entirely in its XAML, with no handlers in code.
 */
using System.Windows.Controls;

namespace DaldaTro.Views.Popup
{
    /// <summary>
    /// Interaction logic for DownloadReportEndSession.xaml
    /// </summary>
    public partial class DownloadReportEndSession : UserControl
    {
        public DownloadReportEndSession()
        {
            // Loads the XAML markup; without this call the control stays empty.
            InitializeComponent();
        }
    }
}
