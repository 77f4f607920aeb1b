/*
 * Code-behind for the tools view. Its only behaviour reroutes clipboard commands on the
 * Txt_CryptMonitorChooseFile box so they act on the whole text.
 */
using Microsoft.Win32;
using Prism.Events;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DaldaTro.Models.AVModels;
using DaldaTro.Models.PubSubEvents;
using DaldaTro.ViewModels;
using MessageBox = System.Windows.MessageBox;

namespace DaldaTro
{
    /// <summary>
    /// Interaction logic for UCTools.xaml
    /// </summary>
    public partial class UCTools : UserControl
    {
        public UCTools()
        {
            InitializeComponent();
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void Txt_CryptMonitorChooseFile_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Command == ApplicationCommands.Paste)
            {
                // Handling the command suppresses the default paste, so clipboard text replaces
                // everything in the box.
                e.Handled = true;
                Txt_CryptMonitorChooseFile.Text = Clipboard.GetText();
            }
            if (e.Command == ApplicationCommands.Copy || e.Command == ApplicationCommands.Cut)
            {
                // Copy and Cut both copy the full text; Cut does not clear the box.
                e.Handled = true;
                Clipboard.SetText(Txt_CryptMonitorChooseFile.Text);
            }
        }
    }
}
