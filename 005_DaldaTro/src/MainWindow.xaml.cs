using System.Windows;

namespace DaldaTro.Diagnostics
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml: the shell holding MainContentRegion.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
