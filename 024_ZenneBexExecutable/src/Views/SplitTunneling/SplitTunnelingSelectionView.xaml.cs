/*
 * Loads the XAML, and because of the Dependency attribute, Unity sets the view model when it
 * builds the view so that it becomes the DataContext.
 */
using ZenneBex.Executable.ViewModels.SplitTunneling;
using Unity;

namespace ZenneBex.Executable.Views.SplitTunneling;

/// <summary>
/// Interaction logic for SplitTunnelingSelectionView.xaml
/// </summary>
public partial class SplitTunnelingSelectionView
{
    public SplitTunnelingSelectionView()
    {
        this.InitializeComponent();
    }

    [Dependency]
    internal SplitTunnelingSelectionViewModel ViewModel
    {
        get => (SplitTunnelingSelectionViewModel) this.DataContext;
        set => this.DataContext = value;
    }
}
