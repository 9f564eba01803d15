using System;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ProjectDeviceProperties
{
  /// <summary>
  /// Raised by the properties presenter when it meets an unexpected state.
  /// </summary>
  [Serializable]
  public class ProjectDevicePropertiesPresenterException : Exception
  {
    public ProjectDevicePropertiesPresenterException(string message)
      : base(message)
    {
    }

    protected ProjectDevicePropertiesPresenterException(
      System.Runtime.Serialization.SerializationInfo info,
      System.Runtime.Serialization.StreamingContext context)
      : base(info, context)
    {
    }
  }
}
