using System.Windows.Controls;

namespace DaldaTro.Views
{
    /// <summary>
    /// Interaction logic for BlankView.xaml
    /// </summary>
    public partial class BlankView : UserControl
    {
        /// <summary>
        /// An empty screen for the main region; nothing is wired up in code.
        /// </summary>
        public BlankView()
        {
            InitializeComponent();
        }
    }
}
