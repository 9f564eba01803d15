/*
 * Supplies the fixed list of source device type names.
 */
using System.Collections.Generic;

namespace Cyravex.Business.SelectionTool.Migration.Model
{
  public static class PossibleDeviceTypes
  {
    /// <summary>
    /// Each enumeration yields the same four strings afresh, in this order.
    /// </summary>
    public static IEnumerable<string> PossibleSourceDeviceTypes
    {
      get
      {
        yield return "S7_300";
        yield return "S7_400";
        yield return "ET200_S";
        yield return "ET200_M";
      }
    }
  }
}
