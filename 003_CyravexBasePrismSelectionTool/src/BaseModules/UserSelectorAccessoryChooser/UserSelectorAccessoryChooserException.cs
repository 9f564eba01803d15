/*
 * Module-specific exception with the usual constructor set, so it can carry a message, wrap an
 * inner cause, and be serialized.
 */
using System;
using System.Runtime.Serialization;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.UserSelectorAccessoryChooser
{
    [Serializable]
    public class UserSelectorAccessoryChooserException : Exception
    {
        public UserSelectorAccessoryChooserException() { }

        public UserSelectorAccessoryChooserException(string message) : base(message) { }

        public UserSelectorAccessoryChooserException(string message, Exception inner) : base(message, inner) { }

        /// <summary>
        /// Rebuilds the exception from serialized data.
        /// </summary>
        protected UserSelectorAccessoryChooserException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
