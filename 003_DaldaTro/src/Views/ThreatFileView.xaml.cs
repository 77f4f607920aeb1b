/*
 * Threat file view that shows a left-right resize cursor while the mouse is over the element wired
 * to these handlers.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DaldaTro.Views
{
    /// <summary>
    /// Interaction logic for ThreatFileView.xaml
    /// </summary>
    public partial class ThreatFileView : UserControl
    {
        public ThreatFileView()
        {
            InitializeComponent();
        }

        private void UIElement_OnMouseEnter(object sender, MouseEventArgs e)
        {
            // OverrideCursor applies to the whole application, so it must be cleared when the
            // mouse leaves.
            Mouse.OverrideCursor = Cursors.SizeWE;
        }

        private void UIElement_OnMouseLeave(object sender, MouseEventArgs e)
        {
            // Setting null removes the override, so each element shows its own cursor again.
            Mouse.OverrideCursor = null;
        }
    }
}
