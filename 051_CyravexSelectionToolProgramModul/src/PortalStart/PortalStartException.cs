/*
 * Exception for failures in the portal start module; it carries only a message and supports
 * serialization.
 */
using System;

namespace Cyravex.SelectionTool.Program.Modules.PortalStart
{
  /// <summary>
  /// Raised by the portal start module.
  /// </summary>
  [Serializable]
  public class PortalStartException : Exception
  {
    public PortalStartException(string message)
      : base(message)
    {
    }

    /// <summary>
    /// Deserialization constructor; the base restores the message from the serialization info.
    /// </summary>
    protected PortalStartException(
      System.Runtime.Serialization.SerializationInfo info,
      System.Runtime.Serialization.StreamingContext context)
      : base(info, context)
    {
    }
  }
}
