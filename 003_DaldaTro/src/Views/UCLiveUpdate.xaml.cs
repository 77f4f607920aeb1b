using System.Windows.Controls;

namespace DaldaTro.Views
{
    /// <summary>
    /// Interaction logic for UCLiveUpdate.xaml
    /// </summary>
    public partial class UCLiveUpdate : UserControl
    {
        /// <summary>
        /// All layout is in XAML; nothing is wired up in code.
        /// </summary>
        public UCLiveUpdate()
        {
            InitializeComponent();
        }
    }
}
