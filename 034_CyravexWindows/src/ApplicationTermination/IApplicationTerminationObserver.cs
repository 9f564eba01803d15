using Cyravex.DesignPatterns;
using System;

namespace Cyravex.Windows.ApplicationTermination
{
    /// <summary>
    /// Subscriber that gets a notice from the termination publisher and answers through Terminate.
    /// </summary>
    public interface IApplicationTerminationObserver : IAsynchronousSubscriber<bool>
    {
        event Action PublisherNotification;
        /// <summary>
        /// Passing true (the default) allows the application to close; passing false vetoes it.
        /// </summary>
        void Terminate(bool allow = true);
    }
}
