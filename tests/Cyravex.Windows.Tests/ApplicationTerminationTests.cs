/*
 * Tests the termination round. The service notifies its observers in priority order, collects one
 * reply from each, reports every reply through Callback and raises AllSubscribersReplied once all
 * have answered. Observers answer by calling Terminate, which goes back to the latest notification
 * they received. Rounds are normally handed to a dispatcher, so the tests start each round
 * directly through RunRound.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Cyravex.Windows.ApplicationTermination;
using Cyravex.Windows.Threading;
using Xunit;

namespace Cyravex.Windows.Tests
{
    public class ApplicationTerminationTests
    {
        /// <summary>
        /// Runs the step CallSubscribers hands to its dispatcher; Mono's Dispatcher.BeginInvoke is
        /// not implemented, so no dispatcher can run it here.
        /// </summary>
        private static void RunRound(AsynchronousPublisher<bool> publisher)
        {
            // Invokes the private method by reflection on the test thread, so the whole round,
            // including replies that handlers give at once, runs before the call returns.
            typeof(AsynchronousPublisher<bool>)
                .GetMethod("CallSubscribersAsync", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(publisher, null);
        }

        /// <summary>
        /// The observer is created but not subscribed; on each notification it records its answer
        /// in order and then replies with it at once.
        /// </summary>
        private static IApplicationTerminationObserver Answering(IApplicationTerminationService service, bool allow, List<bool> order)
        {
            var observer = service.CreateObserver();
            observer.PublisherNotification += () => { order.Add(allow); observer.Terminate(allow); };
            return observer;
        }

        [Fact]
        public void Round_NotifiesByPriorityAndReportsWhenAllReplied()
        {
            var service = new ApplicationTerminationService();
            var order = new List<bool>();
            var replies = new List<Tuple<object, bool>>();
            var completed = 0;
            service.Callback += (sender, allow) => replies.Add(Tuple.Create(sender, allow));
            service.AllSubscribersReplied += () => completed++;
            var vetoing = Answering(service, false, order);
            // Priority 5 is subscribed before -1, yet the vetoing observer is notified first, so
            // lower numbers go first.
            service.Subscribe(Answering(service, true, order), 5);
            service.Subscribe(vetoing, -1);

            service.CallSubscribers(); // no dispatcher: nothing happens
            Assert.Empty(order);
            RunRound(service);

            Assert.Equal(new[] { false, true }, order);
            // The sender of a reply is the observer that gave it.
            Assert.Same(vetoing, replies[0].Item1);
            Assert.Equal(1, completed);
        }

        [Fact]
        public void Observer_AnswersOnlyTheLatestNotification()
        {
            var observer = new ApplicationTerminationObserver();
            var notified = 0;
            var answers = new List<string>();
            observer.PublisherNotification += () => notified++;
            observer.Terminate(true); // before any notification: no one to answer

            observer.OnPublisherNotification((s, allow) => answers.Add("first"));
            // The second notification replaces the first callback. The reply goes to it alone,
            // with the observer as sender and the value passed to Terminate.
            observer.OnPublisherNotification((s, allow) => answers.Add("latest " + allow + " " + (s == observer)));
            observer.Terminate(false);

            Assert.Equal(2, notified);
            Assert.Equal(new[] { "latest False True" }, answers);
        }

        [Fact]
        public void Round_NeedsACallback_SkipsByPredicate_AndKeepsOneReplyPerSubscriber()
        {
            var service = new ApplicationTerminationService();
            var order = new List<bool>();
            var completed = 0;
            var seenReplies = new List<int>();
            var skipped = Answering(service, false, order);
            service.Subscribe(skipped, 0);
            RunRound(service); // without a Callback handler no one is notified
            Assert.Empty(order);

            service.Callback += (s, a) => { };
            service.AllSubscribersReplied += () => completed++;
            // Receives each subscriber together with the replies collected so far, and returns
            // false to skip it, so the skipped observer is never notified.
            service.OnCancelationPredicate((subscriber, replied) =>
            {
                seenReplies.Add(replied.Count());
                return subscriber != skipped;
            });
            var repeating = service.CreateObserver();
            service.Subscribe(repeating, 1);
            RunRound(service);
            repeating.Terminate(true);
            // The repeated reply is not counted twice.
            repeating.Terminate(true);
            RunRound(service);

            Assert.Empty(order);
            // Both calls within a round see the same count: 0 in the first round, then 1 in the
            // second, because the single reply from the first round is still held.
            Assert.Equal(new[] { 0, 0, 1, 1 }, seenReplies);
            Assert.Equal(0, completed); // the skipped observer never replied
        }

        [Fact]
        public void Subscriptions_IgnoreDuplicatesAndModes_AndUnsubscribeDropsAPendingReply()
        {
            var service = new ApplicationTerminationService();
            var order = new List<bool>();
            var completed = 0;
            service.Callback += (s, a) => { };
            service.AllSubscribersReplied += () => completed++;
            var first = service.CreateObserver();
            var second = Answering(service, true, order);
            Assert.Throws<ArgumentNullException>(() => service.Subscribe(null, 0));
            service.Subscribe(first, 0, AsynchronousPublisher.CallMode.Single);
            // Subscribing the same observer again is ignored, so Observers still lists it once.
            service.Subscribe(first, 3);
            service.Subscribe(second, 1, AsynchronousPublisher.CallMode.Single);
            Assert.Equal(new[] { first, second }, service.Observers);

            RunRound(service); // second replies at once, first not yet
            first.Terminate(true);
            Assert.Equal(1, completed);
            Assert.Equal(2, service.Observers.Count()); // Single is ignored by the service

            RunRound(service);
            service.Unsubscribe(second); // its reply of this round goes with it
            first.Terminate(true);
            // With second gone, the reply from first alone completes the round.
            Assert.Equal(2, completed);
        }

        [Fact]
        public void SingleSubscribersOfAPublisherLeaveAfterTheirRound()
        {
            var publisher = new AsynchronousPublisher<bool>();
            var once = new ApplicationTerminationObserver();
            var always = new ApplicationTerminationObserver();
            // A Callback handler is needed for the round to notify anyone.
            publisher.Callback += (s, a) => { };
            publisher.Subscribe(once, 0, AsynchronousPublisher.CallMode.Single);
            publisher.Subscribe(always);

            RunRound(publisher);
            once.Terminate(true);
            // A Single subscriber is not dropped on its own reply; it leaves only once every
            // subscriber has answered.
            Assert.Equal(2, publisher.Subscribers.Count());
            always.Terminate(false);

            Assert.Equal(new[] { always }, publisher.Subscribers);
        }

        [Fact]
        public void Close_StoresTheParametersAndRaisesCloseRequested()
        {
            var service = new ApplicationTerminationService();
            var parameters = new CloseParameters(true, new[] { "-restart" });
            CloseParameters seen = null;
            service.Close(parameters); // no handler: only stored
            service.CloseRequested += () => seen = service.CloseParameters;

            // CloseParameters is already set when CloseRequested runs, so the handler sees the
            // instance just passed in.
            service.Close(parameters);

            Assert.Same(parameters, seen);
        }
    }
}
