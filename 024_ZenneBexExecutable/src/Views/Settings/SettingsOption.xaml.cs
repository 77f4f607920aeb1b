/*
 * A settings row control that exposes five dependency properties so a parent can bind a title,
 * subtitle, subtitle style, command and checked state into it. Each CLR property only forwards to
 * GetValue or SetValue, so values set through bindings, styles or code all land in the same store.
 * The control's markup reads these values; nothing here reacts to changes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ZenneBex.Executable.Views.Settings;

public partial class SettingsOption : UserControl
{
	/// <summary>
	/// Title and Subtitle default to null, so an unbound option shows no text there.
	/// </summary>
	public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(SettingsOption), new PropertyMetadata(null));

	public static readonly DependencyProperty SubtitleProperty = DependencyProperty.Register("Subtitle", typeof(string), typeof(SettingsOption), new PropertyMetadata(null));

	/// <summary>
	/// BindsTwoWayByDefault means a binding on IsChecked without an explicit Mode writes the user's
	/// toggle back to the source property; the default is false.
	/// </summary>
	public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register("IsChecked", typeof(bool), typeof(SettingsOption), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

	public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(ICommand), typeof(SettingsOption), new PropertyMetadata(null));

	public static readonly DependencyProperty SubtitleStyleProperty = DependencyProperty.Register("SubtitleStyle", typeof(Style), typeof(SettingsOption), new PropertyMetadata(null));

	public Style SubtitleStyle
	{
		get
		{
			return (Style)GetValue(SubtitleStyleProperty);
		}
		set
		{
			SetValue(SubtitleStyleProperty, value);
		}
	}

	public ICommand Command
	{
		get
		{
			return (ICommand)GetValue(CommandProperty);
		}
		set
		{
			SetValue(CommandProperty, value);
		}
	}

	public string Title
	{
		get
		{
			return (string)GetValue(TitleProperty);
		}
		set
		{
			SetValue(TitleProperty, value);
		}
	}

	public string Subtitle
	{
		get
		{
			return (string)GetValue(SubtitleProperty);
		}
		set
		{
			SetValue(SubtitleProperty, value);
		}
	}

	public bool IsChecked
	{
		get
		{
			// The unboxing cast is safe because the property is registered as bool with a bool
			// default, so GetValue never yields null here.
			return (bool)GetValue(IsCheckedProperty);
		}
		set
		{
			SetValue(IsCheckedProperty, value);
		}
	}

	public SettingsOption()
	{
		InitializeComponent();
	}
}
