/*
 * Declares a serializable exception whose name ties it to starting from a network drive, with
 * constructors that pass an optional message and inner exception to Exception.
 */
using System;
using System.Runtime.Serialization;

namespace Cyravex.SelectionTool.Platform.Data.DatabaseService {
  [Serializable]
  public class StartFromNetworkDriveException : Exception {
    public StartFromNetworkDriveException() {
    }

    public StartFromNetworkDriveException(string message) : base(message) {
    }

    public StartFromNetworkDriveException(string message, Exception inner) : base(message, inner) {
    }

    /// <summary>
    /// Used during deserialization to restore the stored base state.
    /// </summary>
    protected StartFromNetworkDriveException(SerializationInfo info, StreamingContext context) : base(info, context) {
    }
  }
}
