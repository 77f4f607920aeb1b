using System.Windows;

namespace Vpn.Client.Interface.Behavior
{
    /// <summary>
    /// This class exposes attached properties that can be used with for instance Text- and ComboBoxes.
    /// </summary>
    public static class InputProperties
    {
        /// <summary>
        /// Gets or sets the attached Placeholder property.
        /// This property can be bound to some Input control i.e. to define placeholder text.  
        /// </summary>
        public static readonly DependencyProperty PlaceholderProperty =
            DependencyProperty.RegisterAttached(
                "Placeholder",
                typeof(string),
                typeof(InputProperties),
                new PropertyMetadata(null));

        /// <summary>
        /// Sets the placeholder attached property.
        /// </summary>
        /// <param name="element">The instance to set the property on.</param>
        /// <param name="value">The value to set.</param>
        public static void SetPlaceholder(DependencyObject element, string value)
        {
            // ReSharper disable once PossibleNullReferenceException
            element?.SetValue(PlaceholderProperty, value);
        }

        /// <summary>
        /// Gets the placeholder attached property from the given instance.
        /// </summary>
        /// <param name="element">The instance to read the property from.</param>
        /// <returns>The value, or null if not present.</returns>
        public static string GetPlaceholder(DependencyObject element)
        {
            // ReSharper disable once PossibleNullReferenceException
            return (string) element?.GetValue(PlaceholderProperty);
        }

        /// <summary>
        /// Gets or sets the attached RightContent property.
        /// This property can be bound to some Input control i.e. to define right content text or image.  
        /// </summary>
        public static readonly DependencyProperty RightContentProperty =
            DependencyProperty.RegisterAttached(
                "RightContent",
                typeof(object),
                typeof(InputProperties),
                new PropertyMetadata(null));

        /// <summary>
        /// Sets the RightContent attached property.
        /// </summary>
        /// <param name="element">The instance to set the property on.</param>
        /// <param name="value">The value to set.</param>
        public static void SetRightContent(DependencyObject element, object value)
        {
            // ReSharper disable once PossibleNullReferenceException
            element?.SetValue(RightContentProperty, value);
        }

        /// <summary>
        /// Gets the RightContent attached property from the given instance.
        /// </summary>
        /// <param name="element">The instance to read the property from.</param>
        /// <returns>The value, or null if not present.</returns>
        public static object GetRightContent(DependencyObject element)
        {
            // ReSharper disable once PossibleNullReferenceException
            return element?.GetValue(RightContentProperty);
        }
    }
}
