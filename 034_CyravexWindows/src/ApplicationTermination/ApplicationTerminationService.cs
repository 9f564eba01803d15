using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.DesignPatterns;
using Cyravex.Windows.Threading;

namespace Cyravex.Windows.ApplicationTermination
{
    /// <summary>
    ///     <para>Serve program canceling and delegate event parameters.</para>
    ///     <para>Parameters are Device and/or Credential specific.</para>
    /// </summary>
    public class ApplicationTerminationService : AsynchronousPublisher<bool>, IApplicationTerminationService
    {
        /// <summary>
        ///     Creates a new observer.
        /// </summary>
        public IApplicationTerminationObserver CreateObserver()
        {
            return new ApplicationTerminationObserver();
        }

        /// <summary>
        ///     <para>Wrapped intern subscribers to public observers.</para>
        /// </summary>
        public IEnumerable<IApplicationTerminationObserver> Observers
        {
            // The as-cast yields null for subscribers that do not implement
            // IApplicationTerminationObserver.
            get { return Subscribers.Select(subscriber => subscriber as IApplicationTerminationObserver); }
        }

        /// <summary>
        ///     <para>Pass the <see cref="OnCancelationPredicate"/> handler to intern <see cref="AsynchronousPublisher"/>.</para>
        /// </summary>
        public void OnCancelationPredicate(Func<IAsynchronousSubscriber<bool>, IEnumerable<Tuple<IAsynchronousSubscriber<bool>, bool>>, bool> predicate)
        {
            // Handlers are combined, and when several are attached only the return value of the
            // last one decides.
            CancelationPredicate += predicate;
        }

        /// <summary>
        ///     Add a new subscriber to the current event publisher per Priority. Wrapper for intern subscribers. Default
        ///         <see cref="CallMode"/> is <see cref="CallMode.Multiple"/> to present all registered
        ///         <see cref="IApplicationTerminationObserver"/>.
        /// </summary>
        public void Subscribe(IApplicationTerminationObserver observer, int priority, CallMode mode = CallMode.Multiple)
        {
            if (observer == null)
            {
                throw new ArgumentNullException("observer");
            }

            var subscriber = observer as IAsynchronousSubscriber<bool>;
            if (subscriber == null)
            {
                throw new ArgumentException("observer is of invalid type");
            }

            // The mode argument is ignored, and every observer is registered as Multiple.
            base.Subscribe(subscriber, priority, CallMode.Multiple);
        }

        /// <summary>
        ///     <para>Wrapped Publisher <see cref="AsynchronousPublisher.Unsubscribe"/> to pupil <see cref="IApplicationTerminationObserver"/>.</para>
        /// </summary>
        public void Unsubscribe(IApplicationTerminationObserver observer)
        {
            var subscriber = observer as IAsynchronousSubscriber<bool>;
            if (subscriber == null)
            {
                throw new ArgumentException("observer is of invalid type");
            }

            base.Unsubscribe(subscriber);
        }

        /// <summary>
        ///     <para>Start close transition.</para>
        /// </summary>
        public void Close(CloseParameters closeParameters)
        {
            CloseParameters = closeParameters;

            // Registered Windows Form or other form canceling
            if (CloseRequested != null)
            {
                // Only the parameters are stored and the event raised; the handler performs the
                // actual closing.
                CloseRequested();
            }
        }

        public CloseParameters CloseParameters { get; set; }

        /// <summary>
        ///     <para>Event to establish close procedure.</para>
        ///     <para>Typical for WPF MainWindow.</para>
        /// </summary>
        public event Action CloseRequested;
    }
}
