using System.Windows;
using DataTrigger = Microsoft.Expression.Interactivity.Core.DataTrigger;

namespace Vpn.Client.Interface.Behavior
{
    /// <summary>
    /// Enhances the <see cref="DataTrigger"/> with the ability
    /// to be aware on the associated object ("parent") being loaded.
    /// </summary>
    public class LoadAwareDataTrigger : DataTrigger
    {
        /// <inheritdoc />
        protected override void OnAttached()
        {
            base.OnAttached();
            // Only FrameworkElement raises Loaded, so other associated objects get no load-time
            // evaluation and behave like a plain DataTrigger.
            if (AssociatedObject is FrameworkElement safeAssociatedObject)
            {
                safeAssociatedObject.Loaded += OnSafeAssociatedObjectLoaded;
            }
        }

        /// <inheritdoc />
        protected override void OnDetaching()
        {
            base.OnDetaching();

            if (AssociatedObject is FrameworkElement safeAssociatedObject)
            {
                safeAssociatedObject.Loaded -= OnSafeAssociatedObjectLoaded;
            }
        }

        /// <summary>
        /// Invoked as soon as the parent object has loaded.
        /// </summary>
        /// <param name="sender">The object/instance sending the event.</param>
        /// <param name="e"><see cref="RoutedEventArgs"/> being passed.</param>
        private void OnSafeAssociatedObjectLoaded(object sender, RoutedEventArgs e)
        {
            // Re-evaluating on Loaded lets the trigger act on a binding value that was already set
            // before the element was in the tree, when an earlier change may have found nothing
            // ready to act on.
            EvaluateBindingChange(null);
        }
    }
}
