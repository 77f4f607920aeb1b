/*
 * Loads the XAML and takes the view model that Unity injects, keeping it in DataContext so the
 * markup's bindings resolve against it.
 */
using ZenneBex.Executable.ViewModels;
using Unity;

namespace ZenneBex.Executable.Views;

/// <summary>
/// Interaction logic for SpecialFeaturesView.xaml.
/// </summary>
public partial class SpecialFeaturesView
{
    public SpecialFeaturesView()
    {
        this.InitializeComponent();
    }

    [Dependency]
    internal SpecialFeaturesViewModel ViewModel
    {
        get => (SpecialFeaturesViewModel) this.DataContext;
        set => this.DataContext = value;
    }
}
