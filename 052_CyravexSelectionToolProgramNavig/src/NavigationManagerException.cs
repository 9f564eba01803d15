/*
 * Exception type carrying a message and optional inner cause, using the standard constructor set
 * including serialization support.
 */
using System;
using System.Runtime.Serialization;

namespace Cyravex.SelectionTool.Program.Navigation
{
    [Serializable]
    public class NavigationManagerException : Exception
    {
        public NavigationManagerException()
        {
        }

        public NavigationManagerException(string message) : base(message)
        {
        }

        /// <summary>
        /// Keeps the causing exception as InnerException so the underlying failure stays reachable.
        /// </summary>
        public NavigationManagerException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Serialization constructor that lets the base class restore the stored message and inner
        /// exception.
        /// </summary>
        protected NavigationManagerException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
