/*
 * Code-behind for a diagnostics screen; the container creates it during navigation and supplies
 * the event aggregator its constructor requires.
 */
using Prism.Events;
using System.Windows.Controls;

namespace DaldaTro.Diagnostics.Views
{
    /// <summary>
    /// Interaction logic for UCDownloadError.xaml
    /// </summary>
    public partial class UCDownloadError : UserControl
    {
        IEventAggregator _eventAggregator;

        public UCDownloadError(IEventAggregator ea)
        {
            InitializeComponent();
            _eventAggregator = ea;
        }
    }
}
