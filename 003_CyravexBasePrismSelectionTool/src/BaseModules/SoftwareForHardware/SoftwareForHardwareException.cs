/*
 * Serializable exception for this module; each constructor only passes its arguments to the
 * matching Exception constructor and adds no state of its own.
 */
#region using

using System;
using System.Runtime.Serialization;

#endregion

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.SoftwareForHardware
{
  [Serializable]
  public class SoftwareForHardwareException : Exception
  {
    #region ctors

    public SoftwareForHardwareException()
    {
    }

    public SoftwareForHardwareException(string message)
      : base(message)
    {
    }

    public SoftwareForHardwareException(string message, Exception inner)
      : base(message, inner)
    {
    }

    /// <summary>
    /// Runs during deserialization and rebuilds the base exception state from info.
    /// </summary>
    protected SoftwareForHardwareException(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
    }

    #endregion
  }
}
