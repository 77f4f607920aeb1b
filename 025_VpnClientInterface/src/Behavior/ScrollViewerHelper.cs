/*
 * Provides an attached property that turns the mouse wheel into sideways scrolling for a
 * ScrollViewer found inside the element. When the inner viewer reaches its left or right end, the
 * wheel moves the enclosing ScrollViewer up or down instead. Setting the property to true
 * subscribes one shared static handler to PreviewMouseWheel, and setting it to false unsubscribes
 * it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Foundation.Annotations;
using Vpn.Client.Interface.MarkupExtensions;

namespace Vpn.Client.Interface.Behavior;

public static class ScrollViewerHelper
{
    public static readonly DependencyProperty WheelScrollsHorizontallyProperty = DependencyProperty.RegisterAttached("WheelScrollsHorizontally", typeof(bool), typeof(ScrollViewerHelper), new PropertyMetadata(default(bool), WheelScrollsHorizontallyPropertyChanged));

    private static void WheelScrollsHorizontallyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var scrollViewer = (UIElement)d;

        if ((bool)e.NewValue)
        {
            scrollViewer.PreviewMouseWheel += OnPreviewMouseWheel;
        }
        else
        {
            scrollViewer.PreviewMouseWheel -= OnPreviewMouseWheel;
        }
    }

    private static void OnPreviewMouseWheel(object d, MouseWheelEventArgs e)
    {
        var sv = ((UIElement)d).FindDescendant<ScrollViewer>();
        if (e.Delta < 0)
        {
            // The right end is reached when the offset equals the extent minus the viewport width;
            // a downward wheel there scrolls the outer viewer one line down.
            if (sv.HorizontalOffset == sv.ExtentWidth - sv.ActualWidth)
            {
                sv.FindParent<ScrollViewer>().LineDown();
            }
            else
            {
                sv.LineRight();
            }
        }
        else
        {
            // At offset zero the inner viewer is at its left end, so an upward wheel scrolls the
            // outer viewer up instead.
            if (sv.HorizontalOffset == 0)
            {
                sv.FindParent<ScrollViewer>().LineUp();
            }
            else
            {
                sv.LineLeft();
            }
        }
        // Marking the event handled stops the default vertical wheel scrolling from also running.
        e.Handled = true;
    }

    public static void SetWheelScrollsHorizontally(UIElement element, bool value)
    {
        Check.NotNull(element, nameof(element));
        element.SetValue(WheelScrollsHorizontallyProperty, value);
    }

    public static bool GetWheelScrollsHorizontally(UIElement element)
    {
        Check.NotNull(element, nameof(element));
        return (bool)element.GetValue(WheelScrollsHorizontallyProperty);
    }
}
