// Stands in for Prism (Prism.Events.PubSubEvent), which the package registry does not serve.
using System;

namespace Prism.Events
{
    /// <summary>
    /// An event without payload. Every Subscribe overload ends in the virtual three-argument one.
    /// </summary>
    public class PubSubEvent : EventBase
    {
        public SubscriptionToken Subscribe(Action action)
        {
            return Subscribe(action, ThreadOption.PublisherThread);
        }

        public SubscriptionToken Subscribe(Action action, ThreadOption threadOption)
        {
            return Subscribe(action, threadOption, false);
        }

        public virtual SubscriptionToken Subscribe(Action action, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
        {
            return InternalSubscribe(action, threadOption, keepSubscriberReferenceAlive, null);
        }

        /// <summary>
        /// Prism's PubSubEvent also offers Unsubscribe(Action) and Contains(Action) for this
        /// payload-free event; this stub has neither, and its generic event below lacks Contains.
        /// </summary>
        public virtual void Publish()
        {
            InternalPublish(new object[0]);
        }
    }

    /// <summary>
    /// An event with a payload. Every Subscribe overload ends in the virtual four-argument one.
    /// </summary>
    public class PubSubEvent<TPayload> : EventBase
    {
        public SubscriptionToken Subscribe(Action<TPayload> action)
        {
            return Subscribe(action, ThreadOption.PublisherThread);
        }

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption)
        {
            return Subscribe(action, threadOption, false);
        }

        public SubscriptionToken Subscribe(Action<TPayload> action, bool keepSubscriberReferenceAlive)
        {
            return Subscribe(action, ThreadOption.PublisherThread, keepSubscriberReferenceAlive);
        }

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
        {
            return Subscribe(action, threadOption, keepSubscriberReferenceAlive, null);
        }

        public virtual SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Predicate<TPayload> filter)
        {
            Func<object, bool> payloadFilter = null;
            if (filter != null)
            {
                payloadFilter = payload => filter((TPayload)payload);
            }

            return InternalSubscribe(action, threadOption, keepSubscriberReferenceAlive, payloadFilter);
        }

        public virtual void Publish(TPayload payload)
        {
            InternalPublish(new object[] { payload });
        }

        public virtual void Unsubscribe(Action<TPayload> subscriber)
        {
            InternalUnsubscribe(subscriber);
        }
    }
}
