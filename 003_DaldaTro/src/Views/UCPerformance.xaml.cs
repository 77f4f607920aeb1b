using System.Windows.Controls;

namespace DaldaTro.Views
{
    /// <summary>
    /// Interaction logic for UCPerformance.xaml
    /// </summary>
    public partial class UCPerformance : UserControl
    {
        /// <summary>
        /// All layout is in XAML; nothing is wired up in code.
        /// </summary>
        public UCPerformance()
        {
            InitializeComponent();
        }
    }
}
