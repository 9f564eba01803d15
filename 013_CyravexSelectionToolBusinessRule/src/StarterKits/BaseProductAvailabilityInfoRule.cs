/*
 * Info-level, acknowledgeable base rule that gives derived rules a starter-kit availability check
 * for a device.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific.StarterKits;
using Cyravex.Business.Rules;

namespace Cyravex.SelectionTool.Business.Rules.StarterKits
{
  public class BaseProductAvailabilityInfoRule : PureBaseDeviceRule, IAcknowledgebalRule
  {
    public BaseProductAvailabilityInfoRule()
    {
      RuleType = "Info";
    }

    /// <summary>
    /// Only the device's first module in the solution graph is checked, and a device without
    /// modules counts as available. The answer comes from StarterKitsHelper, using both the rule's
    /// product service and the non-persistent one resolved globally.
    /// </summary>
    protected bool GetDeviceArticleProductAvailability(Device device)
    {
      var module = DeviceHelper.GetModules(SolutionGraph, device).FirstOrDefault();
      if (null == module)
      {
        return true;
      }

      var starterKitsProductService = FactLocator.ResolveGlobal<INonPersistentProductService>();

      return StarterKitsHelper.IsStarterKitAvailable(ProductService, starterKitsProductService, module.Mlfb);
    }
  }
}
