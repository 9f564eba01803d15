/*
 * Exception type for errors in the options module; it holds a message and can be restored after
 * serialization.
 */
using System;

namespace Cyravex.SelectionTool.Program.Modules.Options
{
  /// <summary>
  /// Raised by the options module.
  /// </summary>
  [Serializable]
  public class OptionsException : Exception
  {
    public OptionsException(string message)
      : base(message)
    {
    }

    /// <summary>
    /// Used by the serializer to rebuild the exception from stored data.
    /// </summary>
    protected OptionsException(
      System.Runtime.Serialization.SerializationInfo info,
      System.Runtime.Serialization.StreamingContext context)
      : base(info, context)
    {
    }
  }
}
