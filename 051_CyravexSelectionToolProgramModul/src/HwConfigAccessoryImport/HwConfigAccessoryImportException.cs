/*
 * An exception type that carries only a message, and that the Serializable attribute and the
 * protected constructor below make serializable.
 */
using System;

namespace Cyravex.SelectionTool.Program.Modules.HwConfigAccessoryImport
{
  /// <summary>
  /// Raised by the HW Config accessory import module.
  /// </summary>
  [Serializable]
  public class HwConfigAccessoryImportException : Exception
  {
    public HwConfigAccessoryImportException(string message)
      : base(message)
    {
    }

    /// <summary>
    /// Called when the exception is rebuilt from serialized data; without it, deserializing this
    /// type fails.
    /// </summary>
    protected HwConfigAccessoryImportException(
      System.Runtime.Serialization.SerializationInfo info,
      System.Runtime.Serialization.StreamingContext context)
      : base(info, context)
    {
    }
  }
}
