/*
 * Holds a title, a hint text, an info command and that command's parameter as dependency
 * properties, all defaulting to null, for a style keyed to TileCard to show and bind. Nothing in
 * this class reads these values or runs InfoCommand. The static constructor only registers the
 * four properties and then sets the default style key.
 */
using zXirxr2EBHsb2QfSMm;
using oQXNbdnJsfaWsEUWE6;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ZenneBex.Executable.Controls
{
    /// <summary>
    /// The constructor loads no component content, so the card's visuals come from the default
    /// style found through DefaultStyleKey.
    /// </summary>
    public class TileCard : UserControl
    {
        static TileCard()
        {
            M79oLcBwcEvupe3TNS.NLLLPPLJMMAIJOFGICAIPOEPLAGIECJIOIHJ();
            // Title and HintText use the same name constants as HintButton and
            // SettingsFeatureParagraph. Registration is keyed per owner type, so these names do
            // not clash.
            TitleProperty = DependencyProperty.Register(
                vL4iSbXrnKa9u9iMKX.WvlHoVup1d(0xB12),
                typeof(string),
                typeof(TileCard),
                new PropertyMetadata(null)
            );
            HintTextProperty = DependencyProperty.Register(
                vL4iSbXrnKa9u9iMKX.WvlHoVup1d(0x5D90),
                typeof(string),
                typeof(TileCard),
                new PropertyMetadata(null)
            );
            InfoCommandProperty = DependencyProperty.Register(
                vL4iSbXrnKa9u9iMKX.WvlHoVup1d(0x1410),
                typeof(ICommand),
                typeof(TileCard),
                new PropertyMetadata(null)
            );
            // The parameter is typed object, so any value, including null, is stored, and its
            // getter needs no cast.
            InfoCommandParameterProperty = DependencyProperty.Register(
                vL4iSbXrnKa9u9iMKX.WvlHoVup1d(0x145A),
                typeof(object),
                typeof(TileCard),
                new PropertyMetadata(null)
            );
            // Overriding the key after registering the properties makes WPF look up a style keyed
            // to TileCard instead of UserControl's.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TileCard), new FrameworkPropertyMetadata(typeof(TileCard)));
        }

        public static readonly DependencyProperty TitleProperty;

        public static readonly DependencyProperty HintTextProperty;

        public static readonly DependencyProperty InfoCommandProperty;

        public static readonly DependencyProperty InfoCommandParameterProperty;

        public object InfoCommandParameter
        {
            get
            {
                return GetValue(InfoCommandParameterProperty);
            }
            set
            {
                SetValue(InfoCommandParameterProperty, value);
            }
        }

        public ICommand InfoCommand
        {
            get
            {
                return (ICommand)GetValue(InfoCommandProperty);
            }
            set
            {
                SetValue(InfoCommandProperty, value);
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

        public string HintText
        {
            get
            {
                return (string)GetValue(HintTextProperty);
            }
            set
            {
                SetValue(HintTextProperty, value);
            }
        }

        public TileCard()
        {
            M79oLcBwcEvupe3TNS.NLLLPPLJMMAIJOFGICAIPOEPLAGIECJIOIHJ();
        }
    }
}
