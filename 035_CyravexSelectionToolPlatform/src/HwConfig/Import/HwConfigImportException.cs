/*
 * Declares a serializable exception with no members of its own; each constructor just forwards to
 * Exception.
 */
using System;

namespace Cyravex.SelectionTool.Platform.HwConfig.Import {
  [Serializable]
  public class HwConfigImportException : Exception {
    public HwConfigImportException() {
    }

    public HwConfigImportException(string message) : base(message) {
    }

    /// <summary>
    /// Keeps the underlying failure reachable through InnerException.
    /// </summary>
    public HwConfigImportException(string message, Exception inner) : base(message, inner) {
    }

    /// <summary>
    /// Binary deserialization calls this to rebuild the exception.
    /// </summary>
    protected HwConfigImportException( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) {
    }
  }
}
