/*
 * Warning rule that reports a device whose racks hold no plugged modules.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.Base
{
  public class BaseNoArticleRule : PureBaseDeviceRule
  {
    public BaseNoArticleRule()
    {
      RuleType = "Warning";
    }

    protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
    {
      var device = GetDevice(deviceGraph);
      if (device == null)
        return;

      // A device with at least one module plugged in a rack passes; otherwise the device itself is
      // reported.
      if (DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device).Any())
        return;

      ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this });
    }
  }
}
