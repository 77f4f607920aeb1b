using System.Windows.Controls;

namespace DaldaTro.Views
{
    /// <summary>
    /// Interaction logic for UCPrivacy.xaml
    /// </summary>
    public partial class UCPrivacy : UserControl
    {
        /// <summary>
        /// All layout is in XAML; nothing is wired up in code.
        /// </summary>
        public UCPrivacy()
        {
            InitializeComponent();
        }
    }
}
