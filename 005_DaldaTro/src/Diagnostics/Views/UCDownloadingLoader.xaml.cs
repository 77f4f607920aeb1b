/*
 * Code-behind for a diagnostics screen; the container creates it during navigation and supplies
 * the event aggregator its constructor requires.
 */
using Prism.Events;
using System.Windows.Controls;

namespace DaldaTro.Diagnostics.Views
{
    /// <summary>
    /// Interaction logic for UCDownloadingLoader.xaml
    /// </summary>
    public partial class UCDownloadingLoader : UserControl
    {
        IEventAggregator _eventAggregator;

        public UCDownloadingLoader(IEventAggregator ea)
        {
            InitializeComponent();
            _eventAggregator = ea;
        }
    }
}
