using Microsoft.Practices.Prism.PubSubEvents;
using Cyravex.DesignPatterns;
using Cyravex.Messaging;
using Cyravex.ServiceLocation;
using System;

namespace Cyravex.Base.Windows.Prism.Services
{
    /// <summary>
    /// Dieser Messenger nutzt intern Prisms EventAggregator um Messages im UI zu publishen und subscriben.
    /// Die Zustellung erfolgt im Thread des Publishers.
    /// </summary>
    public class MessengerService : IMessenger
    {
        /// <summary>
        /// Delivery runs synchronously on the publisher's thread, so publishing from a worker
        /// thread calls UI subscribers off the UI thread.
        /// </summary>
        private const ThreadOption _threadOption = ThreadOption.PublisherThread;

        public MessengerService()
        {
            // The aggregator is resolved once at construction; the service locator must already be
            // set up.
            EventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
        }

        public IEventAggregator EventAggregator { get; set; }

        #region IMessenger Members

        public void Publish<TMessage>(TMessage message)
        {
            // Each message type maps to its own PubSubEvent, so subscribers receive only the exact
            // TMessage type, not derived types.
            EventAggregator.GetEvent<PubSubEvent<TMessage>>().Publish(message);
        }

        /// <summary>
        /// Subscribes to message delivery using the generic type of action specified.
        /// </summary>
        /// <remarks>The subscription is kept alive by a strong reference. It must be unsubscribed manually.</remarks>
        /// <param name="action">Method called when receiving the message</param>
        public void Subscribe<TMessage>(Action<TMessage> action)
        {
            EventAggregator.GetEvent<PubSubEvent<TMessage>>().Subscribe(action, _threadOption, keepSubscriberReferenceAlive: true);
        }

        /// <summary>
        /// Subscribes to message delivery using the generic type of action and filter specified.
        /// </summary>
        /// <remarks>The filter is always checked before calling the action. The subscription is kept alive by a strong reference. It must be unsubscribed manually.</remarks>
        /// <param name="action">Method called when receiving the message</param>
        /// <param name="filter">Only messages for which the filter returns true are received</param>
        public void Subscribe<TMessage>(Action<TMessage> action, Predicate<TMessage> filter)
        {
            EventAggregator.GetEvent<PubSubEvent<TMessage>>().Subscribe(action, _threadOption, keepSubscriberReferenceAlive: true, filter: filter);
        }

        /// <summary>
        /// The recipient is not used; this overload subscribes with Prism's default thread option
        /// and reference handling rather than the strong, publisher-thread settings above.
        /// </summary>
        public void Subscribe<TMessage>(object recipient, Action<TMessage> action)
        {
            EventAggregator.GetEvent<PubSubEvent<TMessage>>().Subscribe(action);
        }

        /// <summary>
        /// Unsubscribes from messages by generic type and action supplied.
        /// </summary>
        /// <param name="action">Method previously subscribed to</param>
        public void Unsubscribe<TMessage>(Action<TMessage> action)
        {
            EventAggregator.GetEvent<PubSubEvent<TMessage>>().Unsubscribe(action);
        }

        #endregion
    }
}
