/*
 * Keeps an ordered list of serialization subscribers with no repeats. The backing list is created
 * on first access through InternalSubscribers, so Subscribers on a new instance returns an empty
 * list, never null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.Runtime.Serialization
{
    public class SubscriberSerializer<TKey, TOut> : ISubscriberSerializer<TKey, TOut>
    {
        private IList<ISerializationSubscriber<TKey, TOut>> _subscribers;

        private IList<ISerializationSubscriber<TKey, TOut>> InternalSubscribers
        {
            get
            {
                return _subscribers ?? (_subscribers = new List<ISerializationSubscriber<TKey, TOut>>());
            }
        }

        public void Subscribe(ISerializationSubscriber<TKey, TOut> subscriber)
        {
            if (subscriber == null)
            {
                throw new ArgumentNullException("subscriber");
            }

            // For interface-typed values, == compares references. The same instance cannot be
            // added twice, but two distinct instances that are equal can both be added.
            if (InternalSubscribers.Any(s => s == subscriber))
            {
                throw new ArgumentException("subscriber exists");
            }

            InternalSubscribers.Add(subscriber);
        }

        public IEnumerable<ISerializationSubscriber<TKey, TOut>> Subscribers
        {
            get
            {
                // Returns the internal list itself, not a copy.
                return InternalSubscribers;
            }
        }

        public void Unsubscribe(ISerializationSubscriber<TKey, TOut> subscriber)
        {
            if (subscriber == null)
            {
                throw new ArgumentNullException("subscriber");
            }

            // A subscriber that is not in the list is ignored without error.
            if (InternalSubscribers.Any(s => s == subscriber))
            {
                InternalSubscribers.Remove(subscriber);
            }
        }
    }
}
