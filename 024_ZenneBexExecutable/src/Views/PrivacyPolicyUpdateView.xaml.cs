/*
 * Loads the XAML layout, after which Unity property injection assigns the view model that serves
 * as DataContext for the markup's bindings.
 */
using ZenneBex.Executable.ViewModels;
using Unity;

namespace ZenneBex.Executable.Views;

/// <summary>
/// Interaction logic for PrivacyPolicyUpdateView.xaml
/// </summary>
public partial class PrivacyPolicyUpdateView
{
    public PrivacyPolicyUpdateView()
    {
        this.InitializeComponent();
    }

    [Dependency]
    internal PrivacyPolicyUpdateViewModel ViewModel
    {
        get => (PrivacyPolicyUpdateViewModel) this.DataContext;
        set => this.DataContext = value;
    }
}
