/*
 * Popup view built entirely from XAML; the code-behind only loads the markup.
 */
using System.Windows.Controls;

namespace DaldaTro.Views.Popup
{
    /// <summary>
    /// Interaction logic for DownloadReportFailedView.xaml
    /// </summary>
    public partial class DownloadReportFailedView : UserControl
    {
        public DownloadReportFailedView()
        {
            // Builds the controls and bindings declared in the XAML.
            InitializeComponent();
        }
    }
}
