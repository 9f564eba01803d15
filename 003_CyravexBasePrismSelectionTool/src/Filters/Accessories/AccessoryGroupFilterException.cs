/*
 * Declares an exception type that adds nothing to Exception beyond the usual constructors: none,
 * message, message with inner cause, and serialization.
 */
using System;

namespace Cyravex.Base.Prism.SelectionTool.Filters.Accessories
{
    [Serializable]
    public class AccessoryGroupFilterException : Exception
    {
        public AccessoryGroupFilterException()
        {
        }

        public AccessoryGroupFilterException(string message)
            : base(message)
        {
        }

        public AccessoryGroupFilterException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Rebuilds the exception from serialized data, which binary serialization needs alongside
        /// the Serializable attribute.
        /// </summary>
        protected AccessoryGroupFilterException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
