/*
 * Exception for container module errors; it carries only a message and can be serialized.
 */
using System;

namespace Cyravex.SelectionTool.Program.Modules.ContainerModule
{
  /// <summary>
  /// Raised by the container module.
  /// </summary>
  [Serializable]
  public class ContainerModuleException : Exception
  {
    public ContainerModuleException(string message)
      : base(message)
    {
    }

    /// <summary>
    /// Called by the serializer to restore the exception, message included, from stored data.
    /// </summary>
    protected ContainerModuleException(
      System.Runtime.Serialization.SerializationInfo info,
      System.Runtime.Serialization.StreamingContext context)
      : base(info, context)
    {
    }
  }
}
