/*
 * Exception type with the four standard constructors: empty, message, message plus wrapped inner
 * exception, and serialization.
 */
using System;
using System.Runtime.Serialization;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Compare.Modern
{
    [Serializable]
    public class ComparePresenterException : Exception
    {
        public ComparePresenterException()
        {
        }

        public ComparePresenterException(string message) : base(message)
        {
        }

        public ComparePresenterException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Serialization constructor; the base class restores the message and inner exception from
        /// the serialized data.
        /// </summary>
        protected ComparePresenterException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
