/*
 * Reports an ET200_S device when more than one module in the "PowermoduleElectronic" article group
 * carries a "ConfigurationControl" value of exactly "True". It adds a single violation for the
 * device and retracts the device and its graph.
 */
using System.Linq;
using Cyravex.Business.Rules;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200S
{
  public class ConfigurationControlMoreThanOnePowermoduleRule : BaseDeviceRuleEt200S
  {
    #region Constructors

    public ConfigurationControlMoreThanOnePowermoduleRule()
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

      // Example: three power modules valued "True", "False" and "True" give a count of 2, which
      // exceeds 1 and triggers the violation; a single "True" module passes.
      if (SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "PowermoduleElectronic", deviceGraph, ProductService).Count(mod => mod.Properties.GetKeyValue("ConfigurationControl") as string == bool.TrueString) > 1)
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
