using System;

namespace Cyravex.SelectionTool.Program.Modules.SolutionLoadSave
{
  /// <summary>
  /// Raised by the solution load and save module.
  /// </summary>
  [Serializable]
  public class LoadSaveException : Exception
  {
    public LoadSaveException(string message)
      : base(message)
    {
    }

    protected LoadSaveException(
      System.Runtime.Serialization.SerializationInfo info,
      System.Runtime.Serialization.StreamingContext context)
      : base(info, context)
    {
    }
  }
}
