/*
 * Card control with no view model of its own. A location code and two command/parameter pairs are
 * registered as dependency properties, so a host view can bind them separately for each card. The
 * static constructor registers all five before any instance exists, and each CLR property only
 * wraps GetValue/SetValue with a cast.
 */
namespace ZenneBex.Executable.Views.Cards;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

public partial class LocationCard: UserControl, IComponentConnector
{
    public static readonly DependencyProperty SelectCommandProperty;

    public static readonly DependencyProperty InfoCommandProperty;

    public static readonly DependencyProperty SelectCommandParameterProperty;

    public static readonly DependencyProperty InfoCommandParameterProperty;

    public static readonly DependencyProperty LocationCodeProperty;

    /// <summary>
    /// Keep these wrappers to GetValue/SetValue only. XAML and bindings write through the property
    /// system and skip this setter, so any extra logic here would not run.
    /// </summary>
    public string LocationCode
    {
        get =>
            (string)GetValue(LocationCodeProperty);
        set =>
            SetValue(LocationCodeProperty, value);
    }

    public ICommand SelectCommand
    {
        get =>
            (ICommand)GetValue(SelectCommandProperty);
        set =>
            SetValue(SelectCommandProperty, value);
    }

    public ICommand InfoCommand
    {
        get =>
            (ICommand)GetValue(InfoCommandProperty);
        set =>
            SetValue(InfoCommandProperty, value);
    }

    /// <summary>
    /// It is typed as object, so any value, including a bound item, can be passed with the command.
    /// </summary>
    public object SelectCommandParameter
    {
        get =>
            GetValue(SelectCommandParameterProperty);
        set =>
            SetValue(SelectCommandParameterProperty, value);
    }

    public object InfoCommandParameter
    {
        get =>
            GetValue(InfoCommandParameterProperty);
        set =>
            SetValue(InfoCommandParameterProperty, value);
    }

    public LocationCard()
    {
        InitializeComponent();
    }

    static LocationCard()
    {
        // Every default is null, so an unbound command, parameter or code reads back as null.
        SelectCommandProperty = DependencyProperty.Register(nameof(SelectCommand), typeof(ICommand), typeof(LocationCard), new PropertyMetadata(null));
        InfoCommandProperty = DependencyProperty.Register(nameof(InfoCommand), typeof(ICommand), typeof(LocationCard), new PropertyMetadata(null));
        SelectCommandParameterProperty = DependencyProperty.Register(nameof(SelectCommandParameter), typeof(object), typeof(LocationCard), new PropertyMetadata(null));
        InfoCommandParameterProperty = DependencyProperty.Register(nameof(InfoCommandParameter), typeof(object), typeof(LocationCard), new PropertyMetadata(null));
        LocationCodeProperty = DependencyProperty.Register(nameof(LocationCode), typeof(string), typeof(LocationCard), new PropertyMetadata(null));
    }
}
