using System;
using System.Runtime.Serialization;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.MallLogin
{
    /// <summary>
    /// Without this attribute, serializing the exception fails despite the serialization
    /// constructor below.
    /// </summary>
    [Serializable()]
    public class MallLoginException : System.Exception
    {
        public MallLoginException() : base() { }
        public MallLoginException(string message) : base(message) { }
        /// <summary>
        /// Callers can still reach the underlying failure through InnerException.
        /// </summary>
        public MallLoginException(string message, System.Exception inner) : base(message, inner) { }

        // A constructor is needed for serialization when an  
        // exception propagates from a remoting server to the client.
        protected MallLoginException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
