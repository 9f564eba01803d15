using System;
using System.Runtime.Serialization;

namespace Cyravex.FrameworkExtension.Graph
{
    ///<summary>
    ///Class XGraphException. XGraph Library exception.
    ///</summary>
    [Serializable()]
    public class XGraphException : Exception
    {
        ///<summary>
        ///Default constructor.
        ///</summary>
        public XGraphException() : base() { }

        ///<summary>
        ///Constructor with exception parameter message.
        ///</summary>
        ///<param name="message">Exception message</param>
        public XGraphException(String message) : base(message) { }

        ///<summary>
        ///Constructor with exception message and inner exception parameters.
        ///</summary>
        ///<param name="message">Exception message.</param>
        ///<param name="inner">Inner exception.</param>
        public XGraphException(String message, Exception inner) : base(message, inner) { }

        ///<summary>
        ///Serialization constructor.
        ///</summary>
        protected XGraphException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
