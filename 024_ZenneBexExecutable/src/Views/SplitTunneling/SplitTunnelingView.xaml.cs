/*
 * Loads the XAML and receives its view model from the Unity container.
 */
using ZenneBex.Executable.ViewModels.SplitTunneling;
using Unity;

namespace ZenneBex.Executable.Views.SplitTunneling;

/// <summary>
/// Interaction logic for SplitTunnelingView.xaml
/// </summary>
public partial class SplitTunnelingView
{
    public SplitTunnelingView()
    {
        this.InitializeComponent();
    }

    /// <summary>
    /// Unity assigns this after the constructor runs, so the view model is not available inside the
    /// constructor.
    /// </summary>
    [Dependency]
    internal SplitTunnelingViewModel ViewModel
    {
        get => (SplitTunnelingViewModel) this.DataContext;
        set => this.DataContext = value;
    }
}
