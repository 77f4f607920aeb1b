/*
 * Code-behind for a WPF user control that exposes a string Placement dependency property,
 * registered once in the static constructor with a null default, so markup can set, bind or style
 * it.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenneBex.Executable.Themes.Custom;

public partial class ReconnectBanner : UserControl
{
    public static readonly DependencyProperty PlacementProperty;

    public string Placement
    {
        get
        {
            return (string)GetValue(PlacementProperty);
        }
        set
        {
            SetValue(PlacementProperty, value);
        }
    }

    public ReconnectBanner()
    {
        InitializeComponent();
    }

    static ReconnectBanner()
    {
        PlacementProperty = DependencyProperty.Register("Placement", typeof(string), typeof(ReconnectBanner), new PropertyMetadata(null));
    }
}
