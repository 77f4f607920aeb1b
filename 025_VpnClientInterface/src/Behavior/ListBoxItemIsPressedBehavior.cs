using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace Vpn.Client.Interface.Behavior
{
    /// <summary>
    /// Provides basic behavior on setting if a ListBoxItem is pressed ("click")
    /// </summary>
    public sealed class ListBoxItemIsPressedBehavior : System.Windows.Interactivity.Behavior<ListBoxItem>
    {
        /// <summary>
        /// Called after the behavior is attached to the <see cref="P:System.Windows.Interactivity.Behavior`1.AssociatedObject" />.
        /// </summary>
        /// <remarks>Override this to hook up functionality to the <see cref="P:System.Windows.Interactivity.Behavior`1.AssociatedObject" />.</remarks>
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.PreviewMouseDown += OnAssociatedObjectOnPreviewMouseDown;
            AssociatedObject.PreviewMouseUp += OnAssociatedObjectOnPreviewMouseUp;
            AssociatedObject.MouseLeave += OnAssociatedObjectOnMouseLeave;
        }

        /// <summary>
        /// Called when the behavior is being detached from its <see cref="P:System.Windows.Interactivity.Behavior`1.AssociatedObject" />, but
        /// before it has actually occurred.
        /// </summary>
        /// <remarks>Override this to unhook functionality from the <see cref="P:System.Windows.Interactivity.Behavior`1.AssociatedObject" />.</remarks>
        protected override void OnDetaching()
        {
            // The base detach runs first here, but AssociatedObject is still read afterwards to
            // remove the handlers, so this order depends on the base keeping that reference during
            // detaching.
            base.OnDetaching();
            AssociatedObject.PreviewMouseDown -= OnAssociatedObjectOnPreviewMouseDown;
            AssociatedObject.PreviewMouseUp -= OnAssociatedObjectOnPreviewMouseUp;
            AssociatedObject.MouseLeave -= OnAssociatedObjectOnMouseLeave;
        }

        /// <summary>
        /// Handles the <see cref="System.Windows.UIElement.PreviewMouseDown"/> event from the bound object.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event arguments.</param>
        private void OnAssociatedObjectOnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Any mouse button sets the pressed state, because preview events for every button
            // arrive here.
            ListBoxItemProperties.SetIsPressed(AssociatedObject, true);
        }

        /// <summary>
        /// Handles the <see cref="System.Windows.UIElement.PreviewMouseUp"/> event from the bound object.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event arguments.</param>
        private void OnAssociatedObjectOnPreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Release clears the state, so styles see IsPressed only while a button is held.
            ListBoxItemProperties.SetIsPressed(AssociatedObject, false);
        }

        /// <summary>
        /// Handles the <see cref="System.Windows.UIElement.MouseLeave"/> event from the bound object.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event arguments.</param>
        private void OnAssociatedObjectOnMouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving the item also clears the state; otherwise a button released outside the item
            // would leave it stuck pressed.
            ListBoxItemProperties.SetIsPressed(AssociatedObject, false);
        }
    }
}
