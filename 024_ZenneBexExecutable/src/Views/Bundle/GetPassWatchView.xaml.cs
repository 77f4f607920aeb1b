/*
 * Code-behind that loads the watch screen markup and exposes its view model to the bindings
 * through DataContext.
 */
namespace ZenneBex.Executable.Views.Bundle;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Media3D;
using ZenneBex.Executable.ViewModels.Bundle;
using Unity;

public partial class GetPassWatchView: UserControl, IComponentConnector
{
    public GetPassWatchView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// This is property injection: Unity assigns it when it resolves the view.
    /// </summary>
    [Dependency]
    internal GetPassWatchViewModel ViewModel
    {
        get =>
            (GetPassWatchViewModel)DataContext;
        set =>
            DataContext = value;
    }
}
