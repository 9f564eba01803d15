/*
 * Makes deep copies of objects by passing them through BinaryFormatter. Serialize writes the whole
 * object graph into an in-memory buffer and returns its bytes, and Deserialize rebuilds a graph
 * from such bytes. DeepClone chains the two, so every object reachable from the input must be
 * serializable.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Cyravex.Runtime.Serialization
{
    public class SerializationHelper
    {
        public static object DeepClone(object obj)
        {
            return Deserialize(Serialize(obj));
        }

        public static T DeepClone<T>(object obj)
        {
            return Deserialize<T>(Serialize(obj));
        }

        public static object Deserialize(byte[] bytes)
        {
            using (var memoryStream = new MemoryStream(bytes))
            {
                var binaryFormatter = new BinaryFormatter();
                return binaryFormatter.Deserialize(memoryStream);
            }
        }

        public static T Deserialize<T>(byte[] bytes)
        {
            // This is a direct cast, so a T that does not match the stored graph throws
            // InvalidCastException.
            return (T) Deserialize(bytes);
        }

        public static byte[] Serialize(object obj)
        {
            using (var memoryStream = new MemoryStream())
            {
                var binaryFormatter = new BinaryFormatter();
                binaryFormatter.Serialize(memoryStream, obj);
                memoryStream.Position = 0;

                return memoryStream.ToArray();
            }
        }
    }
}
