/*
 * Declares a serializable exception type with the four standard Exception constructors, each
 * passing its arguments unchanged to the base class.
 */
using System;
using System.Runtime.Serialization;

namespace Cyravex.Talnedor.Base.UserSelection.Engine {

  [Serializable]
  public class UserSelectionConfiguratorException : Exception {
    public UserSelectionConfiguratorException() {
    }

    public UserSelectionConfiguratorException(string message) : base(message) {
    }

    /// <summary>
    /// The inner exception becomes InnerException, keeping the underlying cause.
    /// </summary>
    public UserSelectionConfiguratorException(string message, Exception inner) : base(message, inner) {
    }

    /// <summary>
    /// Serialization uses this constructor to rebuild a deserialized instance.
    /// </summary>
    protected UserSelectionConfiguratorException(SerializationInfo info, StreamingContext context) : base(info, context) {
    }
  }

}
