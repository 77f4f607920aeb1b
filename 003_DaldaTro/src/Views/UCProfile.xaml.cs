using System.Windows.Controls;

namespace DaldaTro.Views
{
    /// <summary>
    /// Interaction logic for UCProfile.xaml
    /// </summary>
    public partial class UCProfile : UserControl
    {
        /// <summary>
        /// All layout is in XAML; nothing is wired up in code.
        /// </summary>
        public UCProfile()
        {
            InitializeComponent();
        }
    }
}
