/*
 * Extends TileCard with session details as dependency properties that a host view can bind:
 * duration, virtual address, protocol, and a protocols command with its parameter. The static
 * constructor registers them once for the type. The CLR properties only cast GetValue results and
 * forward to SetValue.
 */
namespace ZenneBex.Executable.Views.Cards;

using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;
using ZenneBex.Executable.Controls;

public partial class SessionCard: TileCard, IComponentConnector
{
    public static readonly DependencyProperty DurationProperty;

    public static readonly DependencyProperty VirtualAddressProperty;

    public static readonly DependencyProperty ProtocolProperty;

    public static readonly DependencyProperty ProtocolsCommandProperty;

    public static readonly DependencyProperty ProtocolsCommandParameterProperty;

    public object ProtocolsCommandParameter
    {
        get =>
            GetValue(ProtocolsCommandParameterProperty);
        set =>
            SetValue(ProtocolsCommandParameterProperty, value);
    }

    public ICommand ProtocolsCommand
    {
        get =>
            (ICommand)GetValue(ProtocolsCommandProperty);
        set =>
            SetValue(ProtocolsCommandProperty, value);
    }

    public string Protocol
    {
        get =>
            (string)GetValue(ProtocolProperty);
        set =>
            SetValue(ProtocolProperty, value);
    }

    /// <summary>
    /// This unboxing cast never meets null, because the registered default is a TimeSpan.
    /// </summary>
    public TimeSpan Duration
    {
        get =>
            (TimeSpan)GetValue(DurationProperty);
        set =>
            SetValue(DurationProperty, value);
    }

    public string VirtualAddress
    {
        get =>
            (string)GetValue(VirtualAddressProperty);
        set =>
            SetValue(VirtualAddressProperty, value);
    }

    public SessionCard()
    {
        InitializeComponent();
    }

    static SessionCard()
    {
        // The default is default(TimeSpan), which is TimeSpan.Zero. A null default would make
        // Register throw, since TimeSpan is a value type.
        DurationProperty = DependencyProperty.Register(nameof(Duration), typeof(TimeSpan), typeof(SessionCard), new PropertyMetadata(default(TimeSpan)));
        // The string and command properties default to null, so an unbound protocol or address
        // reads back as null.
        VirtualAddressProperty = DependencyProperty.Register(nameof(VirtualAddress), typeof(string), typeof(SessionCard), new PropertyMetadata(null));
        ProtocolProperty = DependencyProperty.Register(nameof(Protocol), typeof(string), typeof(SessionCard), new PropertyMetadata(null));
        ProtocolsCommandProperty = DependencyProperty.Register(nameof(ProtocolsCommand), typeof(ICommand), typeof(SessionCard), new PropertyMetadata(null));
        ProtocolsCommandParameterProperty = DependencyProperty.Register(nameof(ProtocolsCommandParameter), typeof(object), typeof(SessionCard), new PropertyMetadata(null));
    }
}
