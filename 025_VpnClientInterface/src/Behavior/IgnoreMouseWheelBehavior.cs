using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;
using UIElement = System.Windows.UIElement;

namespace Vpn.Client.Interface.Behavior
{
    /// <summary>
    /// This per-instance behavior allows you to prevent Mouse-Wheel events being passes up to parent controls on a
    /// per-instance basis.
    /// </summary>
    /// <example>
    /// If for example you have a controls, multiple stacked comboboxes etc, you can use this, and only allow the
    /// mouse wheel to change the contents of the combo when it is focussed, avoiding having the mouse wheel
    /// change the combo-contents when you are scrolling the parent window or similar...
    /// </example>
    public sealed class IgnoreMouseWheelBehavior : System.Windows.Interactivity.Behavior<UIElement>
    {
        /// <summary>
        /// Called after the behavior is attached to the <see cref="P:System.Windows.Interactivity.Behavior`1.AssociatedObject" />.
        /// </summary>
        /// <remarks>
        /// Override this to hook up functionality to the <see cref="P:System.Windows.Interactivity.Behavior`1.AssociatedObject"/>.
        /// </remarks>
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.PreviewMouseWheel += OnAssociatedObjectOnPreviewMouseWheel;
        }

        /// <summary>
        /// Called when the behavior is being detached from its <see cref="P:System.Windows.Interactivity.Behavior`1.AssociatedObject" />, but
        /// before it has actually occurred.
        /// </summary>
        /// <remarks>
        /// Override this to unhook functionality from the <see cref="P:System.Windows.Interactivity.Behavior`1.AssociatedObject"/>.
        /// </remarks>
        protected override void OnDetaching()
        {
            AssociatedObject.PreviewMouseWheel -= OnAssociatedObjectOnPreviewMouseWheel;
            base.OnDetaching();
        }

        /// <summary>
        /// Called after the behavior associated object PreviewMouseWheel event.
        /// </summary>
        /// <remarks>
        /// Override this to implement custom functionality when Mouse Wheel event handled.
        /// </remarks>
        private void OnAssociatedObjectOnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Marking the preview handled stops the element itself from acting on the wheel.
            e.Handled = true;

            // A fresh bubbling MouseWheel event is raised from the same element, so ancestors such
            // as a ScrollViewer still receive the scroll, while the element does not react,
            // because its handled preview already suppressed its own response.
            var newEvent = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
            {
                RoutedEvent = UIElement.MouseWheelEvent
            };

            // The new event starts at the associated object, so handlers on the element itself
            // also see it before it bubbles up.
            AssociatedObject.RaiseEvent(newEvent);
        }
    }
}
