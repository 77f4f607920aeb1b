/*
 * Scanning screen that tells its ScanningViewModel to begin its work once the view has loaded.
 */
using System.Windows;
using System.Windows.Controls;
using DaldaTro.ViewModels;

namespace DaldaTro.Views
{
    /// <summary>
    /// Interaction logic for ScanningView.xaml
    /// </summary>
    public partial class ScanningView : UserControl
    {
        public ScanningView()
        {
            InitializeComponent();
            this.Loaded += ScanningView_Loaded;
        }

        /// <summary>
        /// DataContext is cast with as, so a DataContext of any other type makes this call throw
        /// NullReferenceException.
        /// </summary>
        private void ScanningView_Loaded(object sender, RoutedEventArgs e)
        {
            (this.DataContext as ScanningViewModel).OnViewLoaded();
        }
    }
}
