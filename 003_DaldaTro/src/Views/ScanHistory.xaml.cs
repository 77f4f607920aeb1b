using System.Windows;
using System.Windows.Controls;
using DaldaTro.ViewModels;

namespace DaldaTro.Views
{
    /// <summary>
    /// Interaction logic for ScanHistory.xaml
    /// </summary>
    public partial class ScanHistory : UserControl
    {
        public ScanHistory()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The history list is loaded each time the view is shown and released when it goes.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            (this.DataContext as ScanHistoryViewModel)?.OnLoadedCommand.Execute(null);
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            (this.DataContext as ScanHistoryViewModel)?.OnUnLoadedCommand.Execute(null);
        }
    }
}
