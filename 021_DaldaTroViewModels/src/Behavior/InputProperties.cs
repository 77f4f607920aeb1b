/*
 * Defines two attached properties that any DependencyObject can carry: Placeholder, a string, and
 * RightContent, any object. Each has static Set and Get accessors so XAML can assign and read it,
 * and both default to null.
 */
using System.Windows;

namespace DaldaTro.ViewModels.Behavior
{
    /// <summary>
    /// Helper class used to place a placeholder text to specific text boxes
    /// </summary>
    public static class InputProperties
    {
        public static readonly DependencyProperty PlaceholderProperty = DependencyProperty.RegisterAttached("Placeholder", typeof(string), typeof(InputProperties), new PropertyMetadata(default(string)));

        public static void SetPlaceholder(DependencyObject element, string value)
        {
            element?.SetValue(PlaceholderProperty, value);
        }

        public static string GetPlaceholder(DependencyObject element)
        {
            // A null element gives null through the conditional access, and casting null to string
            // also gives null, so a missing element reads as no placeholder instead of throwing.
            return (string) element?.GetValue(PlaceholderProperty);
        }

        public static readonly DependencyProperty RightContentProperty = DependencyProperty.RegisterAttached("RightContent", typeof(object), typeof(InputProperties), new PropertyMetadata(default(object)));

        public static void SetRightContent(DependencyObject element, object value)
        {
            element?.SetValue(RightContentProperty, value);
        }

        public static object GetRightContent(DependencyObject element)
        {
            return element?.GetValue(RightContentProperty);
        }
    }
}
