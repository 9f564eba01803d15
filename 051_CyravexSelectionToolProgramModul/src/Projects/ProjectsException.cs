/*
 * Exception thrown for errors of the projects module, with a message and serialization support.
 */
using System;

namespace Cyravex.SelectionTool.Program.Modules.Projects
{
  /// <summary>
  /// Raised by the projects module.
  /// </summary>
  [Serializable]
  public class ProjectsException : Exception
  {
    public ProjectsException(string message)
      : base(message)
    {
    }

    /// <summary>
    /// Lets the serializer recreate the exception with its stored message.
    /// </summary>
    protected ProjectsException(
      System.Runtime.Serialization.SerializationInfo info,
      System.Runtime.Serialization.StreamingContext context)
      : base(info, context)
    {
    }
  }
}
