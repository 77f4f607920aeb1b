/*
 * Popup view whose layout and bindings all live in XAML, with no logic here.
 */
using System.Windows.Controls;

namespace DaldaTro.Views.Popup
{
    /// <summary>
    /// Interaction logic for DownloadReportSuccessView.xaml
    /// </summary>
    public partial class DownloadReportSuccessView : UserControl
    {
        public DownloadReportSuccessView()
        {
            // Loads the XAML markup that supplies all of this control's content.
            InitializeComponent();
        }
    }
}
