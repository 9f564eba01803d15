namespace Cyravex.SelectionTool.Business.Rules.S7_1200
{
  using System.Linq;

  using Cyravex.Business.SelectionTool.Model;

  public partial class ExtensionModuleExceededRule
  {
    #region Methods

    /// <summary>
    /// Finds the CPU plugged in the racks of the device.
    /// </summary>
    /// <returns>The first CPU module, or <code>null</code> when the device has none</returns>
    private Module TryGetCpu(ISolutionGraph deviceGraph, Device device)
    {
      return DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device)
        .FirstOrDefault(module => this.ProductService.IsMemberOfArticleGroup(module.Mlfb, ArticleProperties.Values.ArticleGroup.CPU));
    }

    #endregion
  }
}
