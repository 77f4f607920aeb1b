using System.Windows;
using Foundation.Annotations;

namespace Vpn.Client.Interface.Behavior
{
    /// <summary>
    /// Provides a set of styleable properties for the MenuOptionButton.
    /// </summary>
    public static class MenuOptionButtonProperties
    {
        /// <summary>
        /// The content to display once the menu option button is expanded.
        /// </summary>
        public static readonly DependencyProperty AdditionalDataProperty =
            DependencyProperty.RegisterAttached("AdditionalData", typeof(object), typeof(MenuOptionButtonProperties));

        /// <summary>
        /// Gets the AdditionalData property for the provided dependency element.
        /// </summary>
        /// <param name="element">The element to get the property value.</param>
        /// <returns>The value of the AdditionalData property for the provided object.</returns>
        [CanBeNull]
        public static object GetAdditionalData([NotNull] DependencyObject element)
        {
            // Check.NotNull rejects a null element before the property is read.
            Check.NotNull(element, nameof(element));
            return element.GetValue(AdditionalDataProperty);
        }
        
        /// <summary>
        /// Sets the AdditionalData property for the provided element.
        /// </summary>
        /// <param name="element">The element to set the AdditionalData property of.</param>
        /// <param name="value">The value for the AdditionalData property.</param>
        public static void SetAdditionalData([NotNull] DependencyObject element, [CanBeNull] object value)
        {
            Check.NotNull(element, nameof(element));
            // Null is allowed, so callers can clear the content shown when the button is expanded.
            element.SetValue(AdditionalDataProperty, value);
        }
    }
}
