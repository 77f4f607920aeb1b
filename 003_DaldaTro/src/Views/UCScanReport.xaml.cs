using System.Windows;
using System.Windows.Controls;
using DaldaTro.ViewModels;

namespace DaldaTro.Views
{
    /// <summary>
    /// Interaction logic for UCScanReport.xaml
    /// </summary>
    public partial class UCScanReport : UserControl
    {
        public UCScanReport()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The report list is loaded each time the view is shown and released when it goes.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            (this.DataContext as ScanReportViewModel)?.OnLoadedCommand.Execute(null);
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            (this.DataContext as ScanReportViewModel)?.OnUnLoadedCommand.Execute(null);
        }
    }
}
