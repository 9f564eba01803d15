using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using Cyravex.DesignPatterns;

namespace Cyravex.Windows.Threading
{
    /// <summary>
    ///     <para>An Asynchronous Publisher calls its event subscribers asynchronously.</para>
    ///     <para>The subscribers specify a delegate that the publisher invokes when an event is raised.</para>
    ///     <para>
    ///         With an asynchronous publisher subscribers subscribe their notification interests and wait for asynchronous
    ///         notification.
    ///     </para>
    /// </summary>
    public abstract class AsynchronousPublisher
    {
        /// <summary>
        /// Modus of publishers calls.
        /// </summary>
        public enum CallMode
        {
            Multiple = 0,
            /// <summary>
            /// Single subscribers are removed once a round has been completed by every subscriber;
            /// Multiple subscribers stay registered.
            /// </summary>
            Single = 1,
            /// <summary>
            /// Asked for by subscribers that must have run before the publisher's caller goes on
            /// (e.g. before the application terminates); they stay registered like Multiple ones.
            /// </summary>
            Synchronous = 2,
            /// <summary>
            /// Asked for by subscribers that may be called asynchronously; they stay registered like
            /// Multiple ones.
            /// </summary>
            Asynchronous = 3,
            /// <summary>
            /// Asked for by subscribers that are to be called in the order of their priority; they
            /// stay registered like Multiple ones.
            /// </summary>
            RunOrdered = 4,
            /// <summary>
            /// Asked for by subscribers that are to be called one after the other, in the order
            /// they were queued; they stay registered like Multiple ones.
            /// </summary>
            Queued = 5
        }
    }

    /// <summary>
    ///     <para>An Asynchronous Publisher calls its event subscribers asynchronously.</para>
    ///     <para>The subscribers specify a delegate that the publisher invokes when an event is raised.</para>
    ///     <para>
    ///         With an asynchronous publisher subscribers subscribe their notification interests and wait for asynchronous
    ///         notification.
    ///     </para>
    ///     <para>
    ///         In this class subscribers are called ordered by a definable priority.
    ///         Usage: CallSubscribers() calls all subscribers sequences. Thes subscribers reporting the process per <see cref="Callback" />. It is possible to reduce
    ///         the set of subscribers per the handler <see cref="CancelationPredicate" />.
    ///         The handler routine is invoked if calling of all subscribers is done.
    ///     </para>
    /// </summary>
    public class AsynchronousPublisher<T> : AsynchronousPublisher
    {
        /// <summary>
        /// Subscriber storage record including mode and priority.
        /// </summary>
        private class SubscriptionEntry
        {
            public CallMode Mode;
            public int Priority;
            public IAsynchronousSubscriber<T> Subscriber;
        }

        /// <summary>
        /// Straight to point asynchronous delegate.
        /// </summary>
        private delegate void AsyncMethodCaller();

        private readonly IList<SubscriptionEntry> _subscriberEntries = new List<SubscriptionEntry>();

        /// <summary>
        /// Holds the latest reply of each subscriber during the current round, with at most one
        /// entry per subscriber.
        /// </summary>
        private readonly IList<Tuple<IAsynchronousSubscriber<T>, T>> _subscribersCalledPublisher = new List<Tuple<IAsynchronousSubscriber<T>, T>>();

        /// <summary>
        ///     Initialize a new instance of the <see cref="AsynchronousPublisher" /> class.
        /// </summary>
        public AsynchronousPublisher()
        {
        }

        /// <summary>
        ///     Initialize a new instance of the <see cref="AsynchronousPublisher" /> class.
        /// </summary>
        /// <param name="contextDispatcher">
        ///     <see cref="Dispatcher"/> taken for asynchronously operation.
        /// </param>
        public AsynchronousPublisher(Dispatcher contextDispatcher)
        {
            ContextDispatcher = contextDispatcher;
        }

        /// <summary>
        ///     An Action that will be called per dispatcher if calling subscribers is complete.
        /// </summary>
        public event Action AllSubscribersReplied;

        /// <summary>
        ///     called if the calls of subscribers yield to a result.
        /// </summary>
        public event Action<object, T> Callback;

        /// <summary>
        ///     Calling of all subscribable Subscribers.
        /// </summary>
        public void CallSubscribers()
        {
            // Without a dispatcher nothing is called and no completion event fires.
            if (null != ContextDispatcher)
            {
                AsyncMethodCaller caller = CallSubscribersAsync;
                ContextDispatcher.BeginInvoke(caller);
            }
        }

        private void CallSubscribersAsync()
        {
            // if no callback is registered do nothing
            if (Callback == null)
            {
                // Without a Callback handler no subscriber is notified, so a round cannot
                // complete.
                return;
            }

            // Lower priority values are notified first, for example priority -1 before 0 before 5;
            // equal priorities keep their registration order.
            foreach (var subscriberEntry in _subscriberEntries.OrderBy(e => e.Priority))
            {
                // if no cancellation predicate exists or if the predicate returns true, then call the subscriber; otherwise skip it
                if (CancelationPredicate == null || CancelationPredicate(subscriberEntry.Subscriber, _subscribersCalledPublisher))
                {
                    // Subscribers reply later through OnCallbackSubscriber, so ordering applies to
                    // notification and not to when replies arrive.
                    subscriberEntry.Subscriber.OnPublisherNotification(OnCallbackSubscriber);
                }
            }
        }

        /// <summary>
        /// Clean up publisher.
        /// </summary>
        public void Clear()
        {
            _subscriberEntries.Clear();
            _subscribersCalledPublisher.Clear();
        }

        /// <summary>
        ///     <see cref="Dispatcher"/> on which publisher is operating.
        /// </summary>
        public Dispatcher ContextDispatcher { get; set; }

        /// <summary>
        /// On handle callback of subscribers for transfer back to main.
        /// </summary>
        /// <param name="sender">Routing sender of subscriber.</param>
        /// <param name="returnValue">Result of subscriber.</param>
        private void OnCallbackSubscriber(object sender, T returnValue)
        {
            // check if sender is a subscriber
            var currentSubscriber = sender as IAsynchronousSubscriber<T>;
            if (currentSubscriber == null)
            {
                return;
            }

            // callback for subscriber
            if (Callback != null)
            {
                // callback
                Callback(sender, returnValue);

                // ensure only one entry per subscriber
                var calledEntry = _subscribersCalledPublisher.FirstOrDefault(s => ReferenceEquals(s.Item1, currentSubscriber));
                // remove called subscriber to refresh
                if (calledEntry != null)
                {
                    // A repeated reply replaces the earlier one, so the count below counts
                    // subscribers and not replies.
                    _subscribersCalledPublisher.Remove(calledEntry);
                }
                // add subscriber
                _subscribersCalledPublisher.Add(new Tuple<IAsynchronousSubscriber<T>, T>(currentSubscriber, returnValue));
            }

            // check if all subscriber is called
            if (_subscriberEntries.FirstOrDefault(e => ReferenceEquals(e.Subscriber, currentSubscriber)) != null
                && _subscribersCalledPublisher.FirstOrDefault(s => ReferenceEquals(s.Item1, currentSubscriber)) != null
                && _subscriberEntries.Count == _subscribersCalledPublisher.Count
                && _subscriberEntries.All(sub => _subscribersCalledPublisher.Any(t => ReferenceEquals(t.Item1, sub.Subscriber)))
                )
            {
                // clear calling queue
                _subscribersCalledPublisher.Clear();

                // remove one call subscriber.
                foreach (var singleCallSubscriber in _subscriberEntries.Where(e => e.Mode == CallMode.Single).ToList())
                {
                    // ToList takes a snapshot because entries are removed from the list being
                    // filtered.
                    _subscriberEntries.Remove(singleCallSubscriber);
                }

                // fire event  predicated all subscriber is call
                if (AllSubscribersReplied != null)
                {
                    AllSubscribersReplied();
                }
            }
        }

        /// <summary>
        ///     <param name="subscriber">
        ///         An object that implements <see cref="IAsynchronousSubscriber{T}"/> and is added to the set of subscribers
        ///         for the event.
        ///     </param>
        ///     Add a new subscriber to the current event publisher. Taken priority equals <value>0</value> and
        ///     default <see cref="CallMode"/> is <see cref="CallMode.Multiple"/>.
        /// </summary>
        public void Subscribe(IAsynchronousSubscriber<T> subscriber)
        {
            // Priority 0 in Multiple mode; a subscriber already present is ignored.
            Subscribe(subscriber, 0, CallMode.Multiple);
        }

        /// <summary>
        ///     <param name="subscriber">
        ///         An object that implements <see cref="IAsynchronousSubscriber{T}"/> and is added to the set of subscribers
        ///         for the event.
        ///     </param>
        ///     <param name="priority">
        ///         The priority parameter determine the order of running operations.Some subscribers aren't much memory-intense
        ///         and
        ///         others operating hardware controlled who waiting for processing time. Passing multiple tasks to Dispatcher
        ///         makes the service provider to weigh the available processors and the needs of the client.
        ///     </param>
        ///     Add a new subscriber to the current event publisher per Priority.The subscribers can call synchrony or with
        ///     synchronization directions both per enumeration<see cref="CallMode"/>.
        /// </summary>
        public void Subscribe(IAsynchronousSubscriber<T> subscriber, int priority, CallMode mode = CallMode.Multiple)
        {
            // check for uniqueness
            if (
                _subscriberEntries.All(e => !ReferenceEquals(e.Subscriber, subscriber))
                )
            {
                // add to list
                var entry = new SubscriptionEntry
                {
                    Mode = mode,
                    Priority = priority,
                    Subscriber = subscriber
                };
                // Duplicates are detected by reference, so a second Subscribe with a new priority
                // or mode has no effect.
                _subscriberEntries.Add(entry);
            }
        }

        /// <summary>
        ///     Returns all Subscribers.
        /// </summary>
        public IEnumerable<IAsynchronousSubscriber<T>> Subscribers
        {
            // Deferred query over the live list; enumerating it while entries change throws.
            get { return _subscriberEntries.Select(e => e.Subscriber); }
        }

        /// <summary>
        ///     <param name="subscriber">
        ///         An object that implements <see cref="IAsynchronousSubscriber{T}"/> and is removed to the set of subscribers
        ///         for the event.
        ///     </param>
        ///     Removes a subscriber from the set of event subscribers.
        /// </summary>
        public void Unsubscribe(IAsynchronousSubscriber<T> subscriber)
        {
            var subscriberEntry = _subscriberEntries.FirstOrDefault(e => ReferenceEquals(e.Subscriber, subscriber));
            if (subscriberEntry != null)
            {
                _subscriberEntries.Remove(subscriberEntry);
            }

            var callSubscriber = _subscribersCalledPublisher.FirstOrDefault(t => ReferenceEquals(t.Item1, subscriber));
            if (callSubscriber != null)
            {
                // The pending reply is dropped too, so a round can still complete with the
                // remaining subscribers.
                _subscribersCalledPublisher.Remove(callSubscriber);
            }
        }

        /// <summary>
        ///     <para>
        ///         A function that delivers a <see cref="Boolean"/> result for each subscriber. Result
        ///         <value>False</value> skips the call of that subscriber.
        ///     </para>
        /// </summary>
        public event Func<IAsynchronousSubscriber<T>, IEnumerable<Tuple<IAsynchronousSubscriber<T>, T>>, bool> CancelationPredicate;
    }
}
