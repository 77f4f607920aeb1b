/*
 * A base class for element behaviors that turns the element's Loaded, Unloaded and
 * IsVisibleChanged events into overridable hooks. OnAttach and OnDetach are paired through a flag.
 * Attaching and each Loaded run OnAttach only when not attached. Detaching and each Unloaded run
 * OnDetach only when attached. An element that is unloaded and loaded again therefore gets one
 * OnDetach followed by one OnAttach, never two of the same in a row.
 */
using System.Windows;
using System.Windows.Interactivity;

namespace Vpn.Client.Interface.Behavior
{
    public abstract class BehaviorBase<T> : Behavior<T> where T : FrameworkElement
    {
        /// <summary>
        /// True between an OnAttach and its matching OnDetach; it stops duplicate calls when
        /// attachment and Loaded both fire.
        /// </summary>
        private bool _isAttached;

        protected virtual void OnAttach()
        {
        }

        protected virtual void OnDetach()
        {
        }

        protected virtual void OnLoaded()
        {
        }

        protected virtual void OnUnloaded()
        {
        }

        protected virtual void OnIsVisibleChanged()
        {
        }

        /// <summary>
        /// Sealed so subclasses set up in OnAttach; it runs here even before the element loads, and
        /// the later Loaded event then skips it.
        /// </summary>
        protected sealed override void OnAttached()
        {
            AssociatedObject.Loaded += OnLoaded;
            AssociatedObject.Unloaded += OnUnloaded;
            AssociatedObject.IsVisibleChanged += OnIsVisibleChanged;
            AttachEventsIfNecessary();
        }

        protected sealed override void OnDetaching()
        {
            AssociatedObject.Loaded -= OnLoaded;
            AssociatedObject.Unloaded -= OnUnloaded;
            AssociatedObject.IsVisibleChanged -= OnIsVisibleChanged;
            DetachEventsIfNecessary();
        }

        private void OnIsVisibleChanged(object d, DependencyPropertyChangedEventArgs e)
        {
            OnIsVisibleChanged();
        }

        private void OnLoaded(object d, RoutedEventArgs e)
        {
            // The attach step comes before the subclass's OnLoaded, so any subscriptions made in
            // OnAttach already exist when that hook runs.
            AttachEventsIfNecessary();
            OnLoaded();
        }

        private void OnUnloaded(object d, RoutedEventArgs e)
        {
            // Detaching first means OnUnloaded runs after OnDetach has already undone the
            // subclass's setup.
            DetachEventsIfNecessary();
            OnUnloaded();
        }

        private void AttachEventsIfNecessary()
        {
            if (!_isAttached)
            {
                _isAttached = true;
                OnAttach();
            }
        }

        private void DetachEventsIfNecessary()
        {
            if (_isAttached)
            {
                _isAttached = false;
                OnDetach();
            }
        }
    }
}
