/*
 * Declares a serializable exception type that adds no state of its own and passes an optional
 * message and inner exception straight to Exception.
 */
using System;
using System.Runtime.Serialization;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator
{
    [Serializable]
    public class IpcConfiguratorPresenterException : Exception
    {
        public IpcConfiguratorPresenterException()
        {
        }

        public IpcConfiguratorPresenterException(string message) : base(message)
        {
        }

        public IpcConfiguratorPresenterException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Serialization rebuilds the exception through this constructor, and the base restores the
        /// message and inner exception from info.
        /// </summary>
        protected IpcConfiguratorPresenterException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
