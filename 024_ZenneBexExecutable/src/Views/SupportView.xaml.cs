/*
 * Loads the XAML and gets its view model through Unity property injection into DataContext, where
 * the bindings read it.
 */
using ZenneBex.Executable.ViewModels;
using Unity;

namespace ZenneBex.Executable.Views;

/// <summary>
/// Interaction logic for SupportView.xaml.
/// </summary>
public partial class SupportView
{
    public SupportView()
    {
        this.InitializeComponent();
    }

    [Dependency]
    internal SupportViewModel ViewModel
    {
        get => (SupportViewModel) this.DataContext;
        set => this.DataContext = value;
    }
}
