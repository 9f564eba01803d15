/*
 * Subscriber contract notified with a callback that takes a sender and a T.
 */
namespace Cyravex.DesignPatterns
{
    using System;

    public interface IAsynchronousSubscriber<out T>
    {
        void OnPublisherNotification(Action<object, T> publisherCallback);
    }
}
