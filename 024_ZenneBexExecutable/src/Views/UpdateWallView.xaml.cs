/*
 * Loads the XAML and holds the Unity-injected view model in DataContext, and reading the property
 * casts it back, which fails if another type was set.
 */
using ZenneBex.Executable.ViewModels;
using Unity;

namespace ZenneBex.Executable.Views;

/// <summary>
/// Interaction logic for UpdateWallView.xaml.
/// </summary>
public partial class UpdateWallView
{
    public UpdateWallView()
    {
        this.InitializeComponent();
    }

    [Dependency]
    internal UpdateWallViewModel ViewModel
    {
        get => (UpdateWallViewModel) this.DataContext;
        set => this.DataContext = value;
    }
}
