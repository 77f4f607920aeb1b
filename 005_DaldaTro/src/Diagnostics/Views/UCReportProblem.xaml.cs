/*
 * Code-behind for the first diagnostics screen; the container creates it during navigation and
 * supplies the event aggregator its constructor requires.
 */
using Prism.Events;
using System.Windows.Controls;

namespace DaldaTro.Diagnostics.Views
{
    /// <summary>
    /// Interaction logic for UCReportProblem.xaml
    /// </summary>
    public partial class UCReportProblem : UserControl
    {
        IEventAggregator _eventAggregator;

        public UCReportProblem(IEventAggregator ea)
        {
            InitializeComponent();
            _eventAggregator = ea;
        }
    }
}
