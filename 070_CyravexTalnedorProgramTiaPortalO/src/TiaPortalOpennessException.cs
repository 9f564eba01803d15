/*
 * A serializable exception type offering the standard empty, message, and
 * message-plus-inner-exception constructors, each passing straight to Exception.
 */
using System;

namespace Cyravex.Talnedor.Program.TiaPortalOpenness
{
  [Serializable]
  public class TiaPortalOpennessException : Exception
  {
    public TiaPortalOpennessException()
    {
    }

    public TiaPortalOpennessException(string message) : base(message)
    {
    }

    public TiaPortalOpennessException(string message, Exception inner) : base(message, inner)
    {
    }

    /// <summary>
    /// Deserialization constructor, which lets a binary formatter rebuild the exception from stored
    /// SerializationInfo, together with the Serializable attribute.
    /// </summary>
    protected TiaPortalOpennessException(
      System.Runtime.Serialization.SerializationInfo info,
      System.Runtime.Serialization.StreamingContext context) : base(info, context)
    {
    }
  }
}
