namespace Cyravex.DesignPatterns
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// A channel for messages of type TMessage and its subclasses: Publish hands a message to every
    /// subscribed action whose filter accepts it, in the order of subscription.
    /// </summary>
    public class PublisherSubscribtionProvider<TMessage> : IPublisher<TMessage>, ISubscribtionProvider<TMessage>
    {
        private readonly List<KeyValuePair<Action<TMessage>, Predicate<TMessage>>> _subscriptions =
            new List<KeyValuePair<Action<TMessage>, Predicate<TMessage>>>();

        private readonly object _lock = new object();

        public void Publish(TMessage message)
        {
            List<KeyValuePair<Action<TMessage>, Predicate<TMessage>>> subscriptions;
            lock (_lock)
            {
                // A snapshot, so handlers may subscribe or unsubscribe while being notified.
                subscriptions = _subscriptions.ToList();
            }
            foreach (var subscription in subscriptions.Where(s => s.Value(message)))
            {
                subscription.Key(message);
            }
        }

        public void Subscribe(Action<TMessage> action)
        {
            Subscribe(action, message => true);
        }

        public void Subscribe(Action<TMessage> action, Predicate<TMessage> filter)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }
            if (filter == null)
            {
                throw new ArgumentNullException("filter");
            }
            lock (_lock)
            {
                _subscriptions.Add(new KeyValuePair<Action<TMessage>, Predicate<TMessage>>(action, filter));
            }
        }

        /// <summary>
        /// Removes every subscription of an equal delegate.
        /// </summary>
        public void Unsubscribe(Action<TMessage> action)
        {
            lock (_lock)
            {
                _subscriptions.RemoveAll(s => s.Key == action);
            }
        }
    }
}
