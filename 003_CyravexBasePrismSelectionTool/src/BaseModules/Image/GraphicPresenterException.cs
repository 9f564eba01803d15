/*
 * Defines a serializable exception type with the usual constructors: empty, with a message, or
 * wrapping an inner exception.
 */
using System;
using System.Runtime.Serialization;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Image
{
    [Serializable]
    public class GraphicPresenterException : Exception
    {
        public GraphicPresenterException()
        {
        }

        public GraphicPresenterException(string message) : base(message)
        {
        }

        public GraphicPresenterException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Rebuilds the exception from serialized data, which the Serializable attribute needs to
        /// deserialize it.
        /// </summary>
        protected GraphicPresenterException(SerializationInfo info, StreamingContext context) :
            base(info, context)
        {
        }
    }
}
