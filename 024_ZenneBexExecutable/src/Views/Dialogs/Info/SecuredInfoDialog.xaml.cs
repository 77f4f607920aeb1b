/*
 * Sealed code-behind for the secured info dialog. It loads its markup and keeps the view model
 * that Unity injects as its DataContext.
 */
namespace ZenneBex.Executable.Views.Dialogs.Info;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Media3D;
using ZenneBex.Executable.ViewModels.Dialogs.Info;
using Unity;

public sealed partial class SecuredInfoDialog: UserControl, IComponentConnector
{
    public SecuredInfoDialog()
    {
        InitializeComponent();
    }

    [Dependency]
    internal SecuredInfoDialogViewModel ViewModel
    {
        // Setting DataContext here also makes it flow down to the dialog's child elements.
        get =>
            (SecuredInfoDialogViewModel)DataContext;
        set =>
            DataContext = value;
    }
}
