using System;

namespace Cyravex.SelectionTool.Program.Modules.HwConfigIntegrationEngineeringSystem
{
  /// <summary>
  /// Raised by the HW Config integration into the engineering system.
  /// </summary>
  [Serializable]
  public class HwConfigIntegrationEngineeringSystemException : Exception
  {
    public HwConfigIntegrationEngineeringSystemException(string message)
      : base(message)
    {
    }

    protected HwConfigIntegrationEngineeringSystemException(
      System.Runtime.Serialization.SerializationInfo info,
      System.Runtime.Serialization.StreamingContext context)
      : base(info, context)
    {
    }
  }
}
