/*
 * Exception type with the standard set of constructors: parameterless, message, message with inner
 * exception, and the serialization constructor.
 */
using System;
using System.Runtime.Serialization;

namespace Cyravex.Windows.Extensions.ComponentOne
{
  [Serializable]
  public class ComponentOneException
    : Exception
  {
    public ComponentOneException()
    {
    }

    public ComponentOneException(string message)
      : base(message)
    {
    }

    public ComponentOneException(string message, Exception inner)
      : base(message, inner)
    {
    }

    /// <summary>
    /// Binary serialization uses this to rebuild the exception from SerializationInfo, together
    /// with the [Serializable] attribute.
    /// </summary>
    protected ComponentOneException(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
    }
  }
}
