using System;                       //Exception
using System.Runtime.Serialization; //Serialization

namespace Cyravex.SelectionTool.Platform.File
{
    /// <summary>
    /// Exception zur Kapselung von Ausnahmen bei Verwendung der Klasse FileSerializer und verwandten Klassen.
    /// </summary>
    [Serializable]
    public class TiaFileSerializerException : Exception
    {
        public TiaFileSerializerException()
        {
        }

        public TiaFileSerializerException(string message) : base(message)
        {
        }

        /// <summary>
        /// Keeps the original failure available as InnerException.
        /// </summary>
        public TiaFileSerializerException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Deserialization calls this constructor; without it, deserializing this [Serializable]
        /// exception fails.
        /// </summary>
        protected TiaFileSerializerException(
            SerializationInfo info, 
            StreamingContext context) : base(info, context)
        {
        }
    }
}
