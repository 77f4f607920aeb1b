using System.Windows.Controls;

namespace DaldaTro.Views.Popup
{
    /// <summary>
    /// Interaction logic for DiagnosticView.xaml
    /// </summary>
    public partial class DiagnosticView : UserControl
    {
        public DiagnosticView()
        {
            InitializeComponent();
        }
    }
}
