/*
 * Publisher contracts, either generic per call or fixed to one message type.
 */
namespace Cyravex.DesignPatterns
{
    public interface IPublisher
    {
        void Publish<TMessage>(TMessage message);
    }

    public interface IPublisher<in TMessage>
    {
        void Publish(TMessage message);
    }
}
