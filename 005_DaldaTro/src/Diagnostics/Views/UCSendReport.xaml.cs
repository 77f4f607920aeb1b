/*
 * User control that loads its XAML and stores the injected event aggregator; the shown class never
 * reads that field.
 */
using Prism.Events;
using System.Windows.Controls;

namespace DaldaTro.Diagnostics.Views
{
    /// <summary>
    /// Interaction logic for UCSendReport.xaml
    /// </summary>
    public partial class UCSendReport : UserControl
    {
        IEventAggregator _eventAggregator;

        public UCSendReport(IEventAggregator ea)
        {
            InitializeComponent();
            _eventAggregator = ea;
        }

    }
}
