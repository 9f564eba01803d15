/*
 * Declares a serializable exception type whose constructors pass an optional message and inner
 * exception unchanged to the base Exception.
 */
using System;

namespace Business.ProductDefinition.Extension.Exceptions {
    [Serializable]
    public class ChangeSetGraphException : Exception {
        #region Construction

        public ChangeSetGraphException() {
        }

        public ChangeSetGraphException(string message)
            : base(message) {
        }

        public ChangeSetGraphException(string message, Exception inner)
            : base(message, inner) {
        }

        /// <summary>
        /// Rebuilds the exception from serialized data, so instances marked [Serializable] can be
        /// deserialized.
        /// </summary>
        protected ChangeSetGraphException(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context)
            : base(info, context) {
        }

        #endregion
    }
}
