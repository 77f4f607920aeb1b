// Stands in for the event bus of Foundation.Common.Events in the maker's SDK, which is not
// available: the in-process bus that the SDK bootstrapper registers.
using System;
using System.Collections.Generic;
using Foundation.Annotations;

namespace Foundation.Common.Events
{
    /// <summary>Hands a published event to each subscriber of its type.</summary>
    public interface IEventBus
    {
        void Publish<T>(T e);

        IDisposable Subscribe<T>(Action<T> handler);
    }

    public sealed class EventBus : IEventBus
    {
        private readonly List<KeyValuePair<Type, Delegate>> _subscriptions = new List<KeyValuePair<Type, Delegate>>();

        public void Publish<T>(T e)
        {
            List<Action<T>> handlers = new List<Action<T>>();
            lock (_subscriptions)
            {
                foreach (var subscription in _subscriptions)
                {
                    if (subscription.Key == typeof(T))
                    {
                        handlers.Add((Action<T>)subscription.Value);
                    }
                }
            }

            // Called outside the lock, so a handler may subscribe or publish again.
            handlers.ForEach(handler => handler(e));
        }

        public IDisposable Subscribe<T>(Action<T> handler)
        {
            Check.NotNull(handler, nameof(handler));
            var subscription = new KeyValuePair<Type, Delegate>(typeof(T), handler);
            lock (_subscriptions)
            {
                _subscriptions.Add(subscription);
            }

            return new Unsubscriber(() =>
            {
                lock (_subscriptions)
                {
                    _subscriptions.Remove(subscription);
                }
            });
        }

        private sealed class Unsubscriber : IDisposable
        {
            private Action _unsubscribe;

            public Unsubscriber(Action unsubscribe)
            {
                _unsubscribe = unsubscribe;
            }

            public void Dispose()
            {
                System.Threading.Interlocked.Exchange(ref _unsubscribe, null)?.Invoke();
            }
        }
    }
}
