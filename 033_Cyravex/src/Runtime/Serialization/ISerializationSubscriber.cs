/*
 * Serializes by key; Deserialize returns the object and outputs its key.
 */
using System.Security.Authentication.ExtendedProtection;

namespace Cyravex.Runtime.Serialization
{
    public interface ISerializationSubscriber<TKey, TOut>
    {
        object Deserialize(out TKey key, TOut input);

        TOut Serialize(TKey key);
    }
}
