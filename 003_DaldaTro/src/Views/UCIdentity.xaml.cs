using System.Windows.Controls;

namespace DaldaTro.Views
{
    /// <summary>
    /// Interaction logic for UCIdentity.xaml
    /// </summary>
    public partial class UCIdentity : UserControl
    {
        /// <summary>
        /// All layout is in XAML; nothing is wired up in code.
        /// </summary>
        public UCIdentity()
        {
            InitializeComponent();
        }
    }
}
