/*
 * Defines an internal exception type for runtime-options errors that adds no state of its own and
 * passes every constructor argument straight to Exception.
 */
using System;
 using System.Runtime.Serialization;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.RuntimeOptions {
    [Serializable()]
    // ReSharper disable once InheritdocConsiderUsage
    internal class RuntimeOptionsException : Exception
    {
        public RuntimeOptionsException() {}
        public RuntimeOptionsException(String message) : base(message) {}
        public RuntimeOptionsException(String message, Exception inner) : base(message, inner) { }
        /// <summary>
        /// Rebuilds the exception from serialized data, which formatter-based serialization needs
        /// together with the Serializable attribute.
        /// </summary>
        protected RuntimeOptionsException(SerializationInfo info, StreamingContext context) : base(info, context) { }
        
    }
}
