using System;
using System.Runtime.Serialization;

namespace Cyravex.SelectionTool.Platform.Data.XmlService
{
    /// <summary>Exception Class which is used to handle Exceptions from the SmartFilterService.</summary>
    [Serializable]
    public class SmartFilterServiceException : Exception
    {
        /// <summary>Creates a new <see cref="SmartFilterServiceException"/> instance.</summary>
        public SmartFilterServiceException(string message)
            : base(message) { }

        /// <summary>Creates a new <see cref="SmartFilterServiceException"/> instance.</summary>
        public SmartFilterServiceException(string message, Exception inner)
            : base(message, inner) { }

        /// <summary>Creates a new <see cref="SmartFilterServiceException"/> instance.</summary>
        protected SmartFilterServiceException(SerializationInfo info, StreamingContext context)
            : base(info, context) { }
    }
}
