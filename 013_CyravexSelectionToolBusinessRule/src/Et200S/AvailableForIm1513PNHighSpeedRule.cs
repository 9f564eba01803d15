/*
 * Flags an ET200_S device whose racks hold the module with article number "6ES7151-3BA60-0AB0"
 * alongside modules outside the "AvailableForIm1513PNHighSpeed" article group. OnDeviceSelected
 * gathers every module plugged in the device's racks and returns early when none has that article
 * number. Otherwise it reports the non-members as involved objects and retracts the device and its
 * graph. When limits the rule to ET200_S devices.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.Rules;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200S
{
  public class AvailableForIm1513PNHighSpeedRule : BaseDeviceRuleEt200S
  {
    #region Constructors

    public AvailableForIm1513PNHighSpeedRule()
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

      IEnumerable<Module> modulesPluggedInRack = DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device);
      if (!modulesPluggedInRack.Any())
      {
        return;
      }

      if (!modulesPluggedInRack.Any(imModule => imModule.Mlfb == "6ES7151-3BA60-0AB0"))
      {
        return;
      }

      // The query is deferred, so Any and ToArray each re-run it and call IsMemberOfArticleGroup
      // again; the searched module itself is also tested and is listed if it is not in the group.
      var incompatibleModules = modulesPluggedInRack.Where(module => !ProductService.IsMemberOfArticleGroup(module.Mlfb, "AvailableForIm1513PNHighSpeed"));

      if (incompatibleModules.Any())
      {
        ConstraintViolations.Add(new RuleConstraintViolation()
                                 {
                                   Object = device,
                                   Rule = this,
                                   InvolvedObjects = incompatibleModules.ToArray()
                                 });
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
