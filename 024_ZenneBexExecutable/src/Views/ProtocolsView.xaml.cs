/*
 * Loads the XAML and exposes the injected view model through DataContext, so bindings in the
 * markup resolve against it.
 */
using ZenneBex.Executable.ViewModels;
using Unity;

namespace ZenneBex.Executable.Views;

/// <summary>
/// Interaction logic for ProtocolsView.xaml
/// </summary>
public partial class ProtocolsView
{
    public ProtocolsView()
    {
        this.InitializeComponent();
    } 

    [Dependency]
    internal ProtocolsViewModel ViewModel
    {
        get => (ProtocolsViewModel) this.DataContext;
        set => this.DataContext = value;
    }
}
