/*
 * Declares a serializable exception whose constructors pass a message, an inner exception or
 * serialization data straight to the base Exception.
 */
using System;
using System.Runtime.Serialization;

namespace Cyravex.Base.SelectionTool.Printing
{
    [Serializable]
    public class PrintManagerException : Exception
    {
        public PrintManagerException () { }
        public PrintManagerException (string message) : base (message) { }
        public PrintManagerException (string message, Exception inner) : base (message, inner) { }
        /// <summary>
        /// The runtime calls this constructor when it deserializes an instance.
        /// </summary>
        protected PrintManagerException (
            SerializationInfo info,
            StreamingContext context) : base (info, context) { }
    }
}
