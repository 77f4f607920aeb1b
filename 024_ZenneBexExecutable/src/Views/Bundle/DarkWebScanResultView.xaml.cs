/*
 * Loads the scan result markup and binds it to a DarkWebScanResultViewModel, which is held only in
 * DataContext and has no separate field.
 */
namespace ZenneBex.Executable.Views.Bundle;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Media3D;
using ZenneBex.Executable.ViewModels.Bundle;
using Unity;

public partial class DarkWebScanResultView: UserControl, IComponentConnector
{
    public DarkWebScanResultView()
    {
        InitializeComponent();
    }

    [Dependency]
    internal DarkWebScanResultViewModel ViewModel
    {
        // If DataContext holds a different type, this cast throws.
        get =>
            (DarkWebScanResultViewModel)DataContext;
        set =>
            DataContext = value;
    }
}
