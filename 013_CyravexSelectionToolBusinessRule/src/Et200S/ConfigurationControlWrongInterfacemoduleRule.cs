/*
 * Requires that an ET200_S device with "ConfigurationControl" set to "True" uses an interface
 * module from one of three listed article groups. When the device has that setting and an
 * interface module is plugged, the first such module's article groups are intersected with the
 * allowed names. An empty intersection adds a violation and retracts the device and its graph.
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
  public class ConfigurationControlWrongInterfacemoduleRule : BaseDeviceRuleEt200S
  {
    #region Constructors

    public ConfigurationControlWrongInterfacemoduleRule()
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

      List<string> comparableArticleGroups = new List<string> { "Interfacmodule151Standard", "Interfacmodule151Fo", "Interfacmodule151HighFeature" };
      // Only modules.First() is examined, so any further interface modules are never compared; the
      // group names must match exactly as written in the list.
      if (!ProductService.GetArticleGroupNames(modules.First().Mlfb).Intersect(comparableArticleGroups).Any())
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
