namespace Cyravex.SelectionTool.Business.Rules.S7_1200
{
  using System.Collections.Generic;
  using System.Linq;

  using Cyravex.Business.SelectionTool.Model;

  public partial class DistinctExtensionModuleCountExceededRule
  {
    #region Methods

    /// <summary>
    /// Counts the modules plugged in the racks of the device per article number.
    /// </summary>
    /// <returns>One pair per distinct article: its first module and the number of its instances</returns>
    private IEnumerable<KeyValuePair<Module, int>> GetModulesCount(ISolutionGraph deviceGraph, Device device)
    {
      return DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device)
        .GroupBy(module => module.Mlfb)
        .Select(group => new KeyValuePair<Module, int>(group.First(), group.Count()));
    }

    #endregion
  }
}
