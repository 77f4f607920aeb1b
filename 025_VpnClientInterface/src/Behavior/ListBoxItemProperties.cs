using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using Foundation.Annotations;

namespace Vpn.Client.Interface.Behavior
{
    /// <summary>
    /// Provides a set of ListBoxItem-stylable properties.
    /// </summary>
    public static class ListBoxItemProperties
    {
        /// <summary>
        /// DependencyProperty used when ListBoxItem has been added to
        /// register the pressed state and sets the IsPressed state
        /// to enable styling.
        /// </summary>
        public static readonly DependencyProperty IsPressedBehaviorAttachedProperty =
            DependencyProperty.RegisterAttached("IsPressedBehaviorAttached", typeof(bool), typeof(ListBoxItemProperties),
                new PropertyMetadata(false, OnIsPressedBehaviorAttachedChanged));

        /// <summary>
        /// DependencyProperty used to mark if ListBoxItem has been 
        /// pressed ("clicked").
        /// </summary>
        public static readonly DependencyProperty IsPressedProperty =
            DependencyProperty.RegisterAttached("IsPressed", typeof(bool), typeof(ListBoxItemProperties));

        /// <summary>
        /// Gets the IsPressed property for the provided dependency element.
        /// </summary>
        /// <param name="element">The element to get the property value.</param>
        /// <returns>The value of the IsPressed property for the provided object.</returns>
        public static bool GetIsPressed([NotNull] DependencyObject element)
        {
            Check.NotNull(element, nameof(element));
            return (bool) element.GetValue(IsPressedProperty);
        }

        /// <summary>
        /// Sets the IsPressed property for the provided element.
        /// </summary>
        /// <param name="element">The element to set the IsPressed property of.</param>
        /// <param name="value">The value for the IsPressed property.</param>
        public static void SetIsPressed([NotNull] DependencyObject element, bool value)
        {
            Check.NotNull(element, nameof(element));
            element.SetValue(IsPressedProperty, value);
        }

        /// <summary>
        /// Gets the IsPressedBehaviorAttached property for the provided dependency element.
        /// </summary>
        /// <param name="element">The element to get the property value.</param>
        /// <returns>The value of the IsPressedBehaviorAttached property for the provided object.</returns>
        public static bool GetIsPressedBehaviorAttached([NotNull] DependencyObject element)
        {
            Check.NotNull(element, nameof(element));
            return (bool) element.GetValue(IsPressedBehaviorAttachedProperty);
        }

        /// <summary>
        /// Sets the IsPressedBehaviorAttached property for the provided element.
        /// </summary>
        /// <param name="element">The element to set the IsPressedBehaviorAttached property of.</param>
        /// <param name="value">The value for the IsPressedBehaviorAttached property.</param>
        public static void SetIsPressedBehaviorAttached([NotNull] DependencyObject element, bool value)
        {
            Check.NotNull(element, nameof(element));
            element.SetValue(IsPressedBehaviorAttachedProperty, value);
        }

        /// <summary>
        /// Handle the change of the IsPressedBehaviorAttached property. As a result, we either register or
        /// unregister the IsPressedBehaviorAttached behavior for the element.
        /// </summary>
        /// <param name="d">The dependency object that is changed.</param>
        /// <param name="e">The event arguments.</param>
        private static void OnIsPressedBehaviorAttachedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only ListBoxItem targets are handled; setting the property on any other element has
            // no effect.
            if (d is ListBoxItem listBoxItem)
            {
                var enable = (bool) e.NewValue;
                BehaviorCollection behaviors = Interaction.GetBehaviors(listBoxItem);
                // At most one behaviour of this type is kept per item: the lookup stops adding a
                // duplicate when the property is set true again and finds the one to remove on
                // false.
                System.Windows.Interactivity.Behavior hoverTrackingBehavior = behaviors.FirstOrDefault(x => x is ListBoxItemIsPressedBehavior);
                if (!enable && hoverTrackingBehavior != null)
                {
                    // Only the first matching behaviour is removed; any others added by hand
                    // elsewhere stay attached.
                    behaviors.Remove(hoverTrackingBehavior);
                }
                else if (enable && hoverTrackingBehavior == null)
                {
                    // Adding the behaviour to the collection attaches it to the item, which wires
                    // up the mouse handlers.
                    behaviors.Add(new ListBoxItemIsPressedBehavior());
                }
            }
        }
    }
}
