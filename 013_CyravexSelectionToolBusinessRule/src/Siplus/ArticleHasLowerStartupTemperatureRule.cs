/*
 * Info-level rule that reports modules plugged into the racks of controller and IO-system devices
 * when their startup temperature is above zero. When selects the devices through IterateDevices.
 * OnDeviceSelected then runs for each device graph and adds one violation per such module,
 * carrying the module and its temperature as text.
 */
using System.Linq;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Units;
using System.Collections.Generic;

namespace Cyravex.SelectionTool.Business.Rules.Siplus
{
  public class ArticleHasLowerStartupTemperatureRule : BaseDeviceRule
  {
    public ArticleHasLowerStartupTemperatureRule()
    {
      RuleType = "Info";
    }

    protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
    {
      Device device = GetDevice(deviceGraph);

      if (null == device)
      {
        return;
      }

      // A device with no TemperatureMin text is not checked at all, whatever its modules hold.
      if(string.IsNullOrEmpty(device.GetProperty("TemperatureMin") as string))
      {
        return;
      }

      List<Module> modules = DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device).ToList();

      foreach(Module module in modules)
      {
        ValueWithUnit startUpTempValue = ProductService.GetArticlePropertyValue(module.Mlfb, "TemperatureStartUp");

        // A module with no startup temperature is skipped, and the modules after it are still
        // examined.
        if (startUpTempValue.IsNull)
        {
          continue;
        }

        // Zero is built in the module's own unit, so both sides share one unit; for example 5 is
        // reported, while 0 or -10 is not.
        if (ValueWithUnit.Create("0", startUpTempValue.Unit, null) < startUpTempValue)
        {
          ConstraintViolations.Add(new RuleConstraintViolation(device, this)
          {
            InvolvedObjects = new object[]
            {
              module,  startUpTempValue.AsString(null, false)
            }
          }
          );
        } 
      }
    }

    public override bool When()
    {
      if (!base.When())
      {
        return false;
      }

      // Union drops type ids that appear in both lists.
      var deviceTypesForRule = DeviceTypes.Controller.All.Union(DeviceTypes.IoSystems.All);

      return IterateDevices(d => deviceTypesForRule.Contains(d.DeviceTypeId));
    }

  }
}
