/*
 * Registers and removes serialization subscribers keyed by type TName.
 */
namespace Cyravex.Runtime.Serialization
{
    public interface ISubscriberSerializer<TName, TOut>
    {
        void Subscribe(ISerializationSubscriber<TName, TOut> subscriber);

        void Unsubscribe(ISerializationSubscriber<TName, TOut> subscriber);
    }
}
