/*
 * Checks an ET200_S device that has "ConfigurationControl" set to "True" and an interface module
 * plugged. It takes the device's ILoadGroupsEt200SFact from the fact locator. The device is
 * reported if a load group's supplying module has the property set to "False" while a module in
 * that group has it set to "True". The first such group ends the check with one violation.
 */
using System.Linq;
using Cyravex.Business.Rules;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.ET200S.Facts;

namespace Cyravex.SelectionTool.Business.Rules.ET200S
{
  public class ConfigurationControlNotOnPowermoduleRule : BaseDeviceRuleEt200S
  {
    #region Constructors

    public ConfigurationControlNotOnPowermoduleRule()
    {
      RuleType = RuleTypes.Error;
    }

    /// <summary>
    /// On device selecte.
    /// </summary>
    /// <param name="deviceGraph">The device graph.</param>
    protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
    {
      Device device = GetDevice(deviceGraph);
      if (null == device)
      {
        return;
      }

      if (!(device.Properties.GetKeyValue("ConfigurationControl") as string == bool.TrueString))
      {
        return;
      }

      if (!SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Interfacemodule", deviceGraph, ProductService).ToList().Any())
      {
        return;
      }
      // When several facts exist, only the first whose Device is this device is used; no fact
      // means nothing is checked.
      var loadGroupsFact = FactLocator.Resolve<ILoadGroupsEt200SFact>(this).FirstOrDefault(fact => fact.Device == device);
      if (loadGroupsFact == null)
      {
        return;
      }

      foreach (var loadgroup in loadGroupsFact.LoadGroupsElectronicModules)
      {
        // Only an explicit "False" on the supplying module counts; a missing value is null and
        // does not equal bool.FalseString, so that group is skipped.
        if (loadgroup.ModuleWithSupply.Properties.GetKeyValue("ConfigurationControl") as string == bool.FalseString)
        {
          if (loadgroup.Modules.Any(m => m.Properties.GetKeyValue("ConfigurationControl") as string == bool.TrueString))
          {
            ConstraintViolations.Add(new RuleConstraintViolation(device, this));
            FactLocator.Retract(device);
            FactLocator.Retract(deviceGraph);
            return;
          }
        }
      }
    }

    /// <summary>
    /// Whens this instance.
    /// </summary>
    /// <returns></returns>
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
