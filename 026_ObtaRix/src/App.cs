/*
 * Declares the WPF application class and a plain entity holding a message id, a percentage and a
 * status string for uninstall progress.
 */
namespace ObtaRix
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Security;

    public class UninstallProcessEntity
    {
        public int MessageID { get; set; }
        public int Percentage { get; set; }
        public string status { get; set; }
    }

    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
    }
    
    

}
