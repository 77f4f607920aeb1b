using System.Windows.Controls;

namespace DaldaTro.Views
{
    /// <summary>
    /// Interaction logic for UCProductInfo.xaml
    /// </summary>
    public partial class UCProductInfo : UserControl
    {
        /// <summary>
        /// All layout is in XAML; nothing is wired up in code.
        /// </summary>
        public UCProductInfo()
        {
            InitializeComponent();
        }
    }
}
