/*
 * Subscription contracts for message handlers, either generic per call or fixed to one message
 * type. A handler can be added with or without a filter predicate and removed again through
 * Unsubscribe.
 */
namespace Cyravex.DesignPatterns
{
    using System;

    public interface ISubscribtionProvider
    {
        void Subscribe<TMessage>(Action<TMessage> action);

        void Subscribe<TMessage>(Action<TMessage> action, Predicate<TMessage> filter);

        void Unsubscribe<TMessage>(Action<TMessage> action);
    }

    public interface ISubscribtionProvider<out TMessage>
    {
        void Subscribe(Action<TMessage> action);

        void Subscribe(Action<TMessage> action, Predicate<TMessage> filter);

        void Unsubscribe(Action<TMessage> action);
    }
}
