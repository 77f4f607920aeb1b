/*
 * Loads the debug view markup and stores the DebugViewModel that Unity injects in DataContext,
 * where the bindings can find it.
 */
namespace ZenneBex.Executable.Views.Diagnostics;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Media3D;
using ZenneBex.Executable.ViewModels.Diagnostics;
using Unity;

public partial class DebugView: UserControl, IComponentConnector
{
    public DebugView()
    {
        InitializeComponent();
    }
	
    /// <summary>
    /// Injected after the constructor runs.
    /// </summary>
    [Dependency]
    internal DebugViewModel ViewModel
    {
        get =>
            (DebugViewModel)DataContext;
        set =>
            DataContext = value;
    }
}
