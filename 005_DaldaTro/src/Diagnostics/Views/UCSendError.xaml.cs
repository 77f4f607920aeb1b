/*
 * Code-behind for a diagnostics screen; the container creates it during navigation and supplies
 * the event aggregator its constructor needs.
 */
using Prism.Events;
using System.Windows.Controls;

namespace DaldaTro.Diagnostics.Views
{
    /// <summary>
    /// Interaction logic for UCSendError.xaml
    /// </summary>
    public partial class UCSendError : UserControl
    {
        IEventAggregator _eventAggregator;

        public UCSendError(IEventAggregator ea)
        {
            InitializeComponent();
            _eventAggregator = ea;
        }
    }
}
