using System;
using System.Diagnostics;
using Cyravex.DesignPatterns;

namespace Cyravex.Windows.ApplicationTermination
{
    /// <summary>
    ///     Instance of ApplicationTerminationObserver collect requests of different services to cancel program abort.
    /// </summary>
    [DebuggerDisplay("Target={PublisherNotification.Target}")]
    public class ApplicationTerminationObserver : IApplicationTerminationObserver, IAsynchronousSubscriber<bool>
    {
        private Action<object, bool> _publisherCallback;

        /// <summary>
        ///     Raised when the publisher notifies this observer.
        /// </summary>
        public event Action PublisherNotification;

        /// <summary>
        ///     <para>Fire implicit the termination.</para>
        /// </summary>
        public void Terminate(bool allow)
        {
            // Callback with go | cancel
            _publisherCallback?.Invoke(this, allow);
        }

        /// <summary>
        ///     <para>Return result to <see cref="ISubscriber"/>.</para>
        ///     <param name="publisherCallback">
        ///         Delegate for callback result given back to <see cref="ISubscriber"/>(Returned by
        ///         [<see cref="PublisherNotification"/>].
        ///     </param>
        /// </summary>
        public void OnPublisherNotification(Action<object, bool> publisherCallback)
        {
            // Only the latest callback is kept, so Terminate answers the most recent notification.
            _publisherCallback = publisherCallback;

            // delivery to Publisher
            PublisherNotification?.Invoke();
        }
    }
}
