/*
 * Loads the XAML and receives its view model from the Unity container.
 */
using ZenneBex.Executable.ViewModels;
using Unity;

namespace ZenneBex.Executable.Views;

/// <summary>
/// Interaction logic for SelectVirtualLocationView.xaml.
/// </summary>
public sealed partial class SelectVirtualLocationView
{
    public SelectVirtualLocationView()
    {
        this.InitializeComponent();
    }

    [Dependency]
    internal SelectVirtualLocationViewModel ViewModel
    {
        // Throws InvalidCastException if DataContext holds another type, and returns null when
        // nothing is set yet.
        get => (SelectVirtualLocationViewModel) this.DataContext;
        set => this.DataContext = value;
    }
}
