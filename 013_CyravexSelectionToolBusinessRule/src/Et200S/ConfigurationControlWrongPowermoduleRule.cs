/*
 * Rejects power modules from three article groups on an ET200_S device that has
 * "ConfigurationControl" set to "True" and a non-Profinet interface module. Checks run in this
 * order: device setting, presence of an interface module, Profinet membership of the first
 * interface module, presence of power modules. Any failed precondition ends the rule without a
 * violation.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.Rules;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200S
{
  public class ConfigurationControlWrongPowermoduleRule : BaseDeviceRuleEt200S
  {
    #region Constructors

    public ConfigurationControlWrongPowermoduleRule()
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

      var modules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Interfacemodule", deviceGraph, ProductService);
      if (!modules.Any())
      {
        return;
      }

      // Only the first interface module decides; if it belongs to "Profinet", the power modules
      // are never inspected.
      if (ProductService.IsMemberOfArticleGroup(modules.First().Mlfb, "Profinet"))
      {
        return;
      }

      List<string> possibleModulesArticleGroups = new List<string> { "PowermoduleElectronicRo", "PowermodulePmeFpm", "PowermodulePmeFpp" };
      var powemodules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "PowermoduleElectronic", deviceGraph, ProductService);

      if (!powemodules.Any())
      {
        return;
      }

      // One listed group is enough: a power module in "PowermodulePmeFpm" triggers a single
      // violation for the device, however many matching modules exist.
      if (powemodules.Any(pm => ProductService.GetArticleGroupNames(pm.Mlfb).Intersect(possibleModulesArticleGroups).Any()))
      {
        ConstraintViolations.Add(new RuleConstraintViolation(device, this));
        FactLocator.Retract(device);
        FactLocator.Retract(deviceGraph);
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
