/*
 * Sealed content for the location info dialog: the constructor loads the markup, and Unity then
 * injects the view model into DataContext.
 */
namespace ZenneBex.Executable.Views.Dialogs.Info;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Media3D;
using ZenneBex.Executable.ViewModels.Dialogs.Info;
using Unity;

public sealed partial class LocationInfoDialog: UserControl, IComponentConnector
{
    public LocationInfoDialog()
    {
        InitializeComponent();
    }

    [Dependency]
    internal LocationInfoDialogViewModel ViewModel
    {
        // Before injection, DataContext may be inherited from a parent element, so this cast can
        // throw.
        get =>
            (LocationInfoDialogViewModel)DataContext;
        set =>
            DataContext = value;
    }
}
