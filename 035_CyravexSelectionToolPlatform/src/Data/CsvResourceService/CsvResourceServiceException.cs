/*
 * Declares a serializable exception for the CSV resource service, whose constructors pass an
 * optional message and inner exception straight to Exception.
 */
using System;
using System.Runtime.Serialization;

namespace Cyravex.SelectionTool.Platform.Data.CsvResourceService {
  [Serializable]
  public class CsvResourceServiceException : Exception {
    public CsvResourceServiceException() {
    }

    public CsvResourceServiceException(string message) : base(message) {
    }

    public CsvResourceServiceException(string message, Exception inner) : base(message, inner) {
    }

    /// <summary>
    /// Rebuilds the exception from serialized state during deserialization.
    /// </summary>
    protected CsvResourceServiceException(SerializationInfo info, StreamingContext context) : base(info, context) {
    }
  }
}
