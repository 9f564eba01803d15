using System;

namespace Cyravex.SelectionTool.Program.Modules.HwConfigExportForeignProduct
{
  /// <summary>
  /// Raised by the HW Config export of foreign products.
  /// </summary>
  [Serializable]
  public class HwConfigExportForeignProductException : Exception
  {
    public HwConfigExportForeignProductException(string message)
      : base(message)
    {
    }

    protected HwConfigExportForeignProductException(
      System.Runtime.Serialization.SerializationInfo info,
      System.Runtime.Serialization.StreamingContext context)
      : base(info, context)
    {
    }
  }
}
