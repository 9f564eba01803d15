/*
 * An exception type with the usual constructors: empty, message-only, and message plus wrapped
 * inner exception.
 */
using System;
using System.Runtime.Serialization;

namespace Cyravex.Base.Prism.SelectionTool.DeviceCreation
{
    [Serializable]
    public class DeviceFactoryException : Exception
    {
        public DeviceFactoryException()
        {
        }

        public DeviceFactoryException(string message) : base(message)
        {
        }

        public DeviceFactoryException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// The runtime uses this protected constructor to rebuild the exception from serialized
        /// data, matching the Serializable attribute.
        /// </summary>
        protected DeviceFactoryException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
