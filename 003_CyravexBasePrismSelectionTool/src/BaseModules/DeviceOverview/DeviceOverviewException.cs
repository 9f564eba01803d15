using System;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.DeviceOverview
{
  /// <summary>
  /// Raised by the device overview when it meets an unexpected state.
  /// </summary>
  [Serializable]
  public class DeviceOverviewException : Exception
  {
    public DeviceOverviewException(string message)
      : base(message)
    {
    }

    protected DeviceOverviewException(
      System.Runtime.Serialization.SerializationInfo info,
      System.Runtime.Serialization.StreamingContext context)
      : base(info, context)
    {
    }
  }
}
