/*
 * Declares a service that coordinates application shutdown: observers created or supplied by
 * callers subscribe with a priority and call mode, are called to answer with a bool, and may each
 * veto the close. Events expose a close request, each subscriber's answer with its sender, and
 * completion of all replies.
 */
using Cyravex.DesignPatterns;
using Cyravex.Windows.Threading;
using System;
using System.Collections.Generic;
using System.Windows.Threading;

namespace Cyravex.Windows.ApplicationTermination
{
    public interface IApplicationTerminationService
    {
        CloseParameters CloseParameters { get; set; }
        event Action AllSubscribersReplied;
        event Action<object, bool> Callback;
        event Action CloseRequested;
        Dispatcher ContextDispatcher { get; set; }
        IEnumerable<IApplicationTerminationObserver> Observers { get; }
        void CallSubscribers();
        void Clear();
        void Close(CloseParameters closeParameters);
        IApplicationTerminationObserver CreateObserver();
        /// <summary>
        /// The predicate gets one subscriber and the answers collected so far as subscriber and
        /// bool pairs, and returns a bool.
        /// </summary>
        void OnCancelationPredicate(Func<IAsynchronousSubscriber<bool>, IEnumerable<Tuple<IAsynchronousSubscriber<bool>, bool>>, bool> predicate);
        void Subscribe(IApplicationTerminationObserver observer, int priority, AsynchronousPublisher.CallMode mode = AsynchronousPublisher.CallMode.Multiple);
        void Unsubscribe(IApplicationTerminationObserver observer);
    }
}
