/*
 * In-process messenger that does not use Prism. Subscriptions are stored per exact message type as
 * action-to-filter pairs, and Publish calls each matching action synchronously on the caller's
 * thread.
 */
using Cyravex.DesignPatterns;
using Cyravex.Messaging;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.Base.Windows.Prism.Services
{
    /// <summary>
    /// Dieser Messenger ist für eine Kommunikation von Server Komponenten (wie z.B. MessageHandlern) 
    /// </summary>
    public class WebMessengerService : IMessenger
    {
        /// <summary>
        /// The outer key is typeof(TMessage); the inner keys are the delegates and the values their
        /// predicates, both held as object.
        /// </summary>
        private readonly IDictionary<Type, IDictionary<object, object>> _subscriptions 
            = new Dictionary<Type, IDictionary<object, object>>();

        public void Subscribe<TMessage>(Action<TMessage> action)
        {
            AddSubscription(action, message => true);
        }

        private void AddSubscription<TMessage>(Action<TMessage> action, Predicate<TMessage> filter)
        {
            var messageType = typeof(TMessage);
            if (!_subscriptions.ContainsKey(messageType))
            {
                _subscriptions.Add(messageType, new Dictionary<object, object>());
            }

            // Dictionary.Add throws for a delegate already subscribed to this type, so the same
            // action cannot be registered twice.
            _subscriptions[messageType].Add(action, filter);
        }

        public void Subscribe<TMessage>(Action<TMessage> action, Predicate<TMessage> filter)
        {
            AddSubscription(action, filter);
        }

        public void Unsubscribe<TMessage>(Action<TMessage> action)
        {
            var messageType = typeof(TMessage);
            if (!_subscriptions.ContainsKey(messageType))
            {
                return;
            }

            _subscriptions[messageType].Remove(action);
        }

        public void Subscribe<TMessage>(object recipient, Action<TMessage> action)
        {
            // The recipient is not stored; this behaves like Subscribe(action).
            AddSubscription(action, message => true);
        }

        public void Publish<TMessage>(TMessage message)
        {
            // Lookup uses the generic argument, so a message published as a base type only reaches
            // subscribers of that base type.
            var messageType = typeof(TMessage);
            if (!_subscriptions.ContainsKey(messageType))
            {
                return;
            }

            // ToList takes a snapshot of the subscriptions, so handlers may subscribe or
            // unsubscribe during delivery without breaking the loop.
            foreach (var subscription in _subscriptions[messageType].ToList())
            {
                var filter = ((Predicate<TMessage>)subscription.Value);
                if (filter(message))
                {
                    var action = ((Action<TMessage>)subscription.Key);
                    action(message);
                }
            }
        }
    }
}
