/*
 * Registers an attached boolean IsBusy property, defaulting to false, that any DependencyObject
 * such as a button can carry; the setter does nothing when given a null element.
 */
using System.Security.Policy;
using System.Windows;

namespace DaldaTro.Behavior
{
    public static class ButtonProperties
    {
        public static readonly DependencyProperty IsBusyProperty =
        DependencyProperty.RegisterAttached("IsBusy", typeof(bool), typeof(ButtonProperties), new PropertyMetadata(false));
        public static void SetIsBusy(DependencyObject element, bool value)
        {
            element?.SetValue(IsBusyProperty, value);
        }

        public static bool GetIsBusy(DependencyObject element)
        {
            return (bool)element?.GetValue(IsBusyProperty);
        }
    }
}
