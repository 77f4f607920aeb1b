/*
 * Acts as one cell of RatingControl, switching among the visual states of the RatingStates group
 * when asked. SetHovered and SetSelected map their flags to state names fetched by constant. Every
 * switch passes false to GoToState, so states change at once without VisualTransitions. Size,
 * default 0.0, is registered without a change callback.
 */
using zXirxr2EBHsb2QfSMm;
using oQXNbdnJsfaWsEUWE6;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace ZenneBex.Executable.Controls.Rating
{
    [TemplateVisualState(Name = "AnimateSelected", GroupName = "RatingStates")]
    [TemplateVisualState(Name = "Selected", GroupName = "RatingStates")]
    [TemplateVisualState(Name = "Hovered", GroupName = "RatingStates")]
    [TemplateVisualState(Name = "Unselected", GroupName = "RatingStates")]
    public class RatingItem : ButtonBase
    {
        static RatingItem()
        {
            M79oLcBwcEvupe3TNS.NLLLPPLJMMAIJOFGICAIPOEPLAGIECJIOIHJ();
            SizeProperty = DependencyProperty.Register(
                vL4iSbXrnKa9u9iMKX.WvlHoVup1d(0x6002),
                typeof(double),
                typeof(RatingItem),
                new PropertyMetadata(0.0)
            );
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RatingItem), new FrameworkPropertyMetadata(typeof(RatingItem)));
        }

        public static readonly DependencyProperty SizeProperty;

        public double Size
        {
            get
            {
                return (double)GetValue(SizeProperty);
            }
            set
            {
                SetValue(SizeProperty, value);
            }
        }

        /// <summary>
        /// Passing false picks the same state as the unselected branch of SetSelected, so an item
        /// whose hover ends appears unselected.
        /// </summary>
        public void SetHovered(bool hovered)
        {
            VisualStateManager.GoToState(
                this,
                hovered ? vL4iSbXrnKa9u9iMKX.WvlHoVup1d(0x6026) : vL4iSbXrnKa9u9iMKX.WvlHoVup1d(0x600E),
                false
            );
        }

        public void SetSelected(bool selected, bool animate)
        {
            // The animated state is used only when both flags are true. If animate is true but
            // selected is false, the code falls through to the plain unselected state.
            if (animate & selected)
            {
                VisualStateManager.GoToState(this, vL4iSbXrnKa9u9iMKX.WvlHoVup1d(0x6038), false);
                return;
            }
            VisualStateManager.GoToState(
                this,
                selected ? vL4iSbXrnKa9u9iMKX.WvlHoVup1d(0x605A) : vL4iSbXrnKa9u9iMKX.WvlHoVup1d(0x600E),
                false
            );
        }

        public RatingItem()
        {
            M79oLcBwcEvupe3TNS.NLLLPPLJMMAIJOFGICAIPOEPLAGIECJIOIHJ();
        }
    }
}
