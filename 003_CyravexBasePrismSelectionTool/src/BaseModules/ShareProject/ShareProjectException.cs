/*
 * A serializable exception type whose constructors only pass a message, an inner exception or
 * serialization data through to Exception, adding no state of its own.
 */
using System;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ShareProject
{
  [Serializable]
  public class ShareProjectException : Exception
  {
    public ShareProjectException()
    {
    }

    public ShareProjectException(
      string message )
      :
      base(
        message )
    {
    }

    /// <summary>
    /// The inner exception becomes InnerException, keeping the original cause.
    /// </summary>
    public ShareProjectException(
      string message,
      Exception inner )
      :
      base(
        message,
        inner )
    {
    }

#pragma warning disable S103 // Lines should not be too long
    /// <summary>
    /// Used when formatter-based deserialization rebuilds the exception; the base restores message
    /// and other fields from info.
    /// </summary>
    protected ShareProjectException(
      System.Runtime.Serialization.SerializationInfo info,
      System.Runtime.Serialization.StreamingContext context )
      :
      base(
        info,
        context )
    {
    }
#pragma warning restore S103 // Lines should not be too long
  }
}
