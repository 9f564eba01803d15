/*
 * When an ET200_S device's "ExZone" property equals "True", every module plugged in its racks is
 * checked for a true "ExZone" article property. A violation naming the first failing module is
 * added before the device and its graph are retracted.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.Rules;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200S
{
  public class ModuleNotFittingForExZoneRule : BaseDeviceRuleEt200S
  {
    #region Constructors

    public ModuleNotFittingForExZoneRule()
    {
      RuleType = RuleTypes.Error;
    }

    protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
    {
      Device device = GetDevice(deviceGraph);
      if (null == device)
      {
        return;
      }

      string extone = (device.Properties.GetKeyValue("ExZone") as string);
      // Only the exact string "True" enables the check; a null or "False" value skips it.
      if (bool.TrueString != extone)
      {
        return;
      }

      List<Module> modulesWithNoExZoneProperty = DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device).Where(mod => !ProductService.GetArticlePropertyValue(mod.Mlfb, "ExZone").AsBool()).ToList();

      // if there are no modules in the list
      if (!modulesWithNoExZoneProperty.Any())
      {
        return;
      }

      // Only the first non-fitting module is named, even when several fail.
      ConstraintViolations.Add(new RuleConstraintViolation(device, this) { InvolvedObjects = new object[] { modulesWithNoExZoneProperty.First() } });
      FactLocator.Retract(device);
      FactLocator.Retract(deviceGraph);
    }

    public override bool When()
    {
      if (base.When() == false)
      {
        return false;
      }

      return IterateDevices(d => "ET200_S" == d.DeviceTypeId);
    }
    #endregion
  }
}
