// Part of the stand-in of the VPN Windows service (see VpnServiceStandIn): hands each callback the
// service raises to the subscribers of its type.
using System;
using System.Collections.Generic;
using Foundation.Common;
using Foundation.Rpc;

namespace Vpn.Client.Rpc
{
    public sealed class CallbackHub
    {
        private readonly object _sync = new object();
        private readonly Dictionary<Type, List<Action<object>>> _subscribers = new Dictionary<Type, List<Action<object>>>();

        public IObservable<T> GetObservable<T>() => new CallbackObservable<T>(this);

        public void Raise(Callback callback)
        {
            Action<object>[] subscribers;
            lock (_sync)
            {
                if (!_subscribers.TryGetValue(callback.GetType(), out var list))
                {
                    return;
                }

                subscribers = list.ToArray();
            }

            foreach (var subscriber in subscribers)
            {
                subscriber(callback);
            }
        }

        private IDisposable Subscribe(Type type, Action<object> onNext)
        {
            lock (_sync)
            {
                if (!_subscribers.TryGetValue(type, out var list))
                {
                    _subscribers[type] = list = new List<Action<object>>();
                }

                list.Add(onNext);
            }

            return Disposable.Create(() =>
            {
                lock (_sync)
                {
                    _subscribers[type].Remove(onNext);
                }
            });
        }

        private sealed class CallbackObservable<T> : IObservable<T>
        {
            private readonly CallbackHub _hub;

            public CallbackObservable(CallbackHub hub)
            {
                _hub = hub;
            }

            public IDisposable Subscribe(IObserver<T> observer)
            {
                return _hub.Subscribe(typeof(T), x => observer.OnNext((T)x));
            }
        }
    }
}
