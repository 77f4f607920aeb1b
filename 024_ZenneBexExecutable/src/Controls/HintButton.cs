/*
 * Subclasses Button to add one string dependency property, HintText, which defaults to null and is
 * meant for the control's style and bindings to read. The class itself never reads the value. The
 * static constructor registers the property and then overrides the default style key, so WPF looks
 * up a style keyed to HintButton instead of Button's.
 */
using zXirxr2EBHsb2QfSMm;
using oQXNbdnJsfaWsEUWE6;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace ZenneBex.Executable.Controls
{
    public class HintButton : Button
    {
        static HintButton()
        {
            M79oLcBwcEvupe3TNS.NLLLPPLJMMAIJOFGICAIPOEPLAGIECJIOIHJ();
            HintTextProperty = DependencyProperty.Register(
                vL4iSbXrnKa9u9iMKX.WvlHoVup1d(0x5D90),
                typeof(string),
                typeof(HintButton),
                new PropertyMetadata(null)
            );
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HintButton), new FrameworkPropertyMetadata(typeof(HintButton)));
        }

        public static readonly DependencyProperty HintTextProperty;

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

        public HintButton()
        {
            M79oLcBwcEvupe3TNS.NLLLPPLJMMAIJOFGICAIPOEPLAGIECJIOIHJ();
        }
    }
}
