/*
 * Code-behind that only loads the window markup for the progress dialog.
 */
using System.Windows;


namespace Selnerex.UpdateNotifier.Executable
{
    public sealed partial class UpdateProgressView : Window
    {
        public UpdateProgressView()
        {
            InitializeComponent();
        }
    }
}
