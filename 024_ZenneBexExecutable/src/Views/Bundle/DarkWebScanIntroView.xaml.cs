/*
 * Loads the dark web scan intro markup and keeps the view model that Unity injects in DataContext,
 * where the getter also reads it.
 */
namespace ZenneBex.Executable.Views.Bundle;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Media3D;
using ZenneBex.Executable.ViewModels.Bundle;
using Unity;

public partial class DarkWebScanIntroView: UserControl, IComponentConnector
{
    public DarkWebScanIntroView()
    {
        InitializeComponent();
    }

    [Dependency]
    internal DarkWebScanIntroViewModel ViewModel
    {
        // Without injection, this reads whatever DataContext is inherited from a parent element.
        get =>
            (DarkWebScanIntroViewModel)DataContext;
        set =>
            DataContext = value;
    }
}
