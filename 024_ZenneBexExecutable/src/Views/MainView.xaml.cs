/*
 * Loads the XAML and takes its view model from the Unity container, storing it as the DataContext.
 */
using ZenneBex.Executable.ViewModels;
using Unity;

namespace ZenneBex.Executable.Views;

/// <summary>
/// Interaction logic for MainView.xaml.
/// </summary>
public sealed partial class MainView
{
    public MainView()
    {
        this.InitializeComponent();
    }

    [Dependency]
    internal MainViewModel? ViewModel
    {
        get => (MainViewModel?) this.DataContext;
        set => this.DataContext = value;
    }
}
