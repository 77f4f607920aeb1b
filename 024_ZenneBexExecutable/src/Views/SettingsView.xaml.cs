/*
 * Loads the XAML and gets its view model through Unity property injection, storing it as the
 * DataContext that bindings read.
 */
using ZenneBex.Executable.ViewModels;
using Unity;

namespace ZenneBex.Executable.Views;

/// <summary>
/// Interaction logic for SettingsView.xaml.
/// </summary>
public partial class SettingsView
{
    public SettingsView()
    {
        this.InitializeComponent();
    }

    [Dependency]
    internal SettingsViewModel ViewModel
    {
        get => (SettingsViewModel) this.DataContext;
        set => this.DataContext = value;
    }
}
