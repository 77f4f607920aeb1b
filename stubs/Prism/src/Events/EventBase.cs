// Stands in for Prism (Prism.Events.EventBase and its subscriptions), which the package registry does not serve.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;

namespace Prism.Events
{
    /// <summary>
    /// Keeps the subscriptions of one event. A subscriber that is not kept alive is held weakly:
    /// once it is collected its subscription is dropped.
    /// </summary>
    public abstract class EventBase
    {
        private readonly List<IEventSubscription> _subscriptions = new List<IEventSubscription>();

        internal SynchronizationContext SynchronizationContext { get; set; }

        /// <summary>
        /// The live subscriptions: those whose subscriber has been collected are removed first.
        /// </summary>
        protected ICollection<IEventSubscription> Subscriptions
        {
            get
            {
                lock (_subscriptions)
                {
                    _subscriptions.RemoveAll(s => !((Subscription)s).IsAlive);
                    return _subscriptions;
                }
            }
        }

        internal SubscriptionToken InternalSubscribe(Delegate action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Func<object, bool> filter)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }

            if (threadOption == ThreadOption.UIThread && SynchronizationContext == null)
            {
                throw new InvalidOperationException("To use the UIThread option for subscribing, the EventAggregator must be constructed on the UI thread.");
            }

            var subscription = new Subscription(new DelegateReference(action, keepSubscriberReferenceAlive), threadOption, filter, SynchronizationContext, Unsubscribe);
            lock (_subscriptions)
            {
                _subscriptions.Add(subscription);
            }

            return subscription.SubscriptionToken;
        }

        internal void InternalPublish(object[] arguments)
        {
            List<Subscription> targets;
            lock (_subscriptions)
            {
                _subscriptions.RemoveAll(s => !((Subscription)s).IsAlive);
                // Prism calls the subscribers newest first, walking its list from the end, but
                // this copy keeps subscription order. So with A subscribed before B, A runs first
                // here and last in Prism.
                targets = _subscriptions.Cast<Subscription>().ToList();
            }

            foreach (var subscription in targets)
            {
                subscription.Invoke(arguments);
            }
        }

        internal void InternalUnsubscribe(Delegate action)
        {
            lock (_subscriptions)
            {
                // Prism's unsubscribe by delegate removes only the first matching subscription,
                // but this removes every one. So a handler subscribed twice is gone after a single
                // call.
                _subscriptions.RemoveAll(s => ((Subscription)s).Matches(action));
            }
        }

        internal void Unsubscribe(SubscriptionToken token)
        {
            lock (_subscriptions)
            {
                _subscriptions.RemoveAll(s => s.SubscriptionToken.Equals(token));
            }
        }

        private sealed class DelegateReference
        {
            private readonly Delegate _strong;
            private readonly WeakReference _target;
            private readonly MethodInfo _method;
            private readonly Type _delegateType;

            public DelegateReference(Delegate action, bool keepAlive)
            {
                if (keepAlive || action.Target == null)
                {
                    _strong = action;
                }
                else
                {
                    _target = new WeakReference(action.Target);
                    _method = action.GetMethodInfo();
                    _delegateType = action.GetType();
                }
            }

            public Delegate Target
            {
                get
                {
                    if (_strong != null)
                    {
                        return _strong;
                    }

                    var target = _target.Target;
                    return target == null ? null : _method.CreateDelegate(_delegateType, target);
                }
            }

            public bool IsAlive => _strong != null || _target.IsAlive;

            public bool Matches(Delegate action)
            {
                if (_strong != null)
                {
                    return _strong.Equals(action);
                }

                return _target.Target != null && ReferenceEquals(_target.Target, action.Target) && _method.Equals(action.GetMethodInfo());
            }
        }

        private sealed class Subscription : IEventSubscription
        {
            private readonly DelegateReference _action;
            private readonly ThreadOption _threadOption;
            /// <summary>
            /// Prism holds the filter weakly whenever it holds the subscriber weakly, and drops the
            /// subscription once the filter is collected. Here the filter is held strongly, so a
            /// filter whose target refers to the subscriber keeps that subscriber alive.
            /// </summary>
            private readonly Func<object, bool> _filter;
            private readonly SynchronizationContext _synchronizationContext;

            public Subscription(DelegateReference action, ThreadOption threadOption, Func<object, bool> filter, SynchronizationContext synchronizationContext, Action<SubscriptionToken> unsubscribe)
            {
                _action = action;
                _threadOption = threadOption;
                _filter = filter;
                _synchronizationContext = synchronizationContext;
                SubscriptionToken = new SubscriptionToken(unsubscribe);
            }

            public SubscriptionToken SubscriptionToken { get; }

            public bool IsAlive => _action.IsAlive;

            public bool Matches(Delegate action) => _action.Matches(action);

            public void Invoke(object[] arguments)
            {
                var action = _action.Target;
                if (action == null)
                {
                    return;
                }

                if (_filter != null && !_filter(arguments.Length > 0 ? arguments[0] : null))
                {
                    return;
                }

                switch (_threadOption)
                {
                    case ThreadOption.UIThread:
                        _synchronizationContext.Post(_ => Call(action, arguments), null);
                        break;
                    case ThreadOption.BackgroundThread:
                        Task.Run(() => Call(action, arguments));
                        break;
                    default:
                        Call(action, arguments);
                        break;
                }
            }

            /// <summary>
            /// A subscriber's exception reaches the caller as itself, not wrapped.
            /// </summary>
            private static void Call(Delegate action, object[] arguments)
            {
                try
                {
                    action.DynamicInvoke(arguments);
                }
                catch (TargetInvocationException e) when (e.InnerException != null)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }
    }
}
