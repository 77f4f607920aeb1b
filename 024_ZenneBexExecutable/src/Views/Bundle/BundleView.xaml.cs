/*
 * Code-behind for the bundle screen: it loads its markup and keeps the injected view model as the
 * data context that the bindings read.
 */
namespace ZenneBex.Executable.Views.Bundle;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Media3D;
using ZenneBex.Executable.ViewModels.Bundle;
using Unity;

public partial class BundleView: UserControl, IComponentConnector
{
    public BundleView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Unity fills this in after construction.
    /// </summary>
    [Dependency]
    internal BundleViewModel ViewModel
    {
        get =>
            (BundleViewModel)DataContext;
        set =>
            DataContext = value;
    }
}
