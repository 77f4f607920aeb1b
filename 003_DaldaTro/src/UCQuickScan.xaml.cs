/*
 * Code-behind for the quick scan view. A file or folder dropped on the panel becomes the view
 * model's CustomScanFileFolderPath. Paste, copy and cut on the file text box act on its whole
 * text.
 */
using Prism;
using Prism.Events;
using System.Data;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DaldaTro.Models.PubSubEvents;
using DaldaTro.Services;
using DaldaTro.Models.AVModels;
using DaldaTro.ViewModels;
using Prism.Regions;

namespace DaldaTro
{
    /// <summary>
    /// Interaction logic for UCQuickScan.xaml
    /// </summary>
    public partial class UCQuickScan : UserControl
    {
        public UCQuickScan()
        {
            InitializeComponent();
        }
        private void StackPanel_Drop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                // Only the first dropped item is used, turned into an absolute path.
                string[] fileFolderName = (string[])e.Data.GetData(DataFormats.FileDrop);
                var path = System.IO.Path.GetFullPath(fileFolderName[0]);
                // A DataContext that is not a QuickScanViewModel makes the drop a no-op.
                var viewModel = this.DataContext as QuickScanViewModel;
                if (viewModel != null)
                {
                    viewModel.CustomScanFileFolderPath = path;
                }
            }
        }

        private void SelectFileTextBox_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Command == ApplicationCommands.Paste)
            {
                // Handling the command stops the TextBox's own paste, so clipboard text replaces
                // the contents rather than inserting at the caret.
                e.Handled = true;
                SelectFileTextBox.Text = Clipboard.GetText();
            }
            if (e.Command == ApplicationCommands.Copy || e.Command == ApplicationCommands.Cut)
            {
                // Cut works like Copy here: the text stays in the box.
                e.Handled = true;
                Clipboard.SetText(SelectFileTextBox.Text);
            }
        }
    }
}
