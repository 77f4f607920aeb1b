/*
 * A reusable control that shows a title, a subtitle and a link, whose text, command and command
 * parameter callers set or bind through dependency properties. Each CLR property only reads or
 * writes its registered dependency property, so values set in XAML, by binding or by style all go
 * through the WPF property system. All five properties default to null.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ZenneBex.Executable.Views.Settings;

/// <summary>
/// Interaction logic for SettingsLink.xaml.
/// </summary>
public partial class SettingsLink
{
    public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(nameof(Title), typeof(string), typeof(SettingsLink), new PropertyMetadata(null));

    public static readonly DependencyProperty SubtitleProperty = DependencyProperty.Register(nameof(Subtitle), typeof(string), typeof(SettingsLink), new PropertyMetadata(null));

    public static readonly DependencyProperty LinkTitleProperty = DependencyProperty.Register(nameof(LinkTitle), typeof(string), typeof(SettingsLink), new PropertyMetadata(null));

    public static readonly DependencyProperty LinkCommandProperty = DependencyProperty.Register(nameof(LinkCommand), typeof(ICommand), typeof(SettingsLink), new PropertyMetadata(null));

    public static readonly DependencyProperty LinkCommandParameterProperty = DependencyProperty.Register(nameof(LinkCommandParameter), typeof(object), typeof(SettingsLink), new PropertyMetadata(null));

    public SettingsLink()
    {
        this.InitializeComponent();
    }

    /// <summary>
    /// Typed as object so any value can go with LinkCommand. The wrappers must stay free of extra
    /// logic, because XAML and bindings call SetValue directly and skip them.
    /// </summary>
    public object LinkCommandParameter
    {
        get => this.GetValue(LinkCommandParameterProperty);
        set => this.SetValue(LinkCommandParameterProperty, value);
    }

    public string Title
    {
        get => (string) this.GetValue(TitleProperty);
        set => this.SetValue(TitleProperty, value);
    }

    public string Subtitle
    {
        get => (string) this.GetValue(SubtitleProperty);
        set => this.SetValue(SubtitleProperty, value);
    }

    public string LinkTitle
    {
        get => (string) this.GetValue(LinkTitleProperty);
        set => this.SetValue(LinkTitleProperty, value);
    }

    public ICommand LinkCommand
    {
        get => (ICommand) this.GetValue(LinkCommandProperty);
        set => this.SetValue(LinkCommandProperty, value);
    }
}
