/*
 * Builds the view from its XAML and lets the Unity container inject the view model that its
 * bindings use.
 */
using ZenneBex.Executable.ViewModels;
using Unity;

namespace ZenneBex.Executable.Views;

/// <summary>
/// Interaction logic for ExcludeDomainsView.xaml
/// </summary>
public partial class ExcludeDomainsView
{
    public ExcludeDomainsView()
    {
        InitializeComponent();
    }

    [Dependency]
    internal ExcludeDomainsViewModel ViewModel
    {
        get => (ExcludeDomainsViewModel) DataContext;
        set => DataContext = value;
    }
}
