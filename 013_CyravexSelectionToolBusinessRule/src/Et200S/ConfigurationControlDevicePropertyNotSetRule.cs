/*
 * Reports an ET200_S device whose own "ConfigurationControl" property is not "True" while at least
 * one of its plugged modules has it set to "True". Modules are collected from five article groups.
 * The comparison is a case-sensitive match against bool.TrueString, so a missing or differently
 * cased value counts as not set.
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
  public class ConfigurationControlDevicePropertyNotSetRule : BaseDeviceRuleEt200S
  {
    #region Constructors

    public ConfigurationControlDevicePropertyNotSetRule()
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

      List<string> comparableArticleGroups = new List<string> { "PowermoduleElectronic", "ElectronicModule", "FunctionModule", "IoLinkMaster", "Reservemodule" };
      // The final argument is passed as false here; ToList materialises the modules once so the
      // Any below scans a fixed list.
      List<Module> modulesList = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(device, comparableArticleGroups, deviceGraph, ProductService, false).ToList();
      if (!modulesList.Any(mod => mod.Properties.GetKeyValue("ConfigurationControl") as string == bool.TrueString))
      {
        return;
      }

      // Example: one electronic module set to "True" and the device property absent gives null,
      // which is not "True", so a violation is added.
      if (!(device.Properties.GetKeyValue("ConfigurationControl") as string == bool.TrueString))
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
