/*
 * Issues an information-level notice for an ET200_S device when a power module supplies a load
 * group holding a non-failsafe digital output or a "Sil2" module. The power modules are gathered
 * from the "PowermoduleElectronic" and "Failsafe" article groups with the flag passed as true.
 * Load groups come from the device's ILoadGroupsEt200SFact, and each power module is matched to a
 * group by Id. At most one notice is added, and the device and graph are not retracted.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.Rules;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Specific;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.ET200S.Facts;

namespace Cyravex.SelectionTool.Business.Rules.ET200S
{
  public class FailsafeLevelOnlySil2Rule : BaseDeviceRuleEt200S, IAcknowledgebalRule
  {
    #region Constructors

    public FailsafeLevelOnlySil2Rule()
    {
      RuleType = RuleTypes.Info;
    }

    /// <summary>
    /// On device selecte.
    /// </summary>
    /// <param name="deviceGraph">The device graph.</param>
    protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
    {
      Device device = GetDevice(deviceGraph);
      IEnumerable<Module> existingFailsafePowerModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(device, new[] { "PowermoduleElectronic", "Failsafe" }, deviceGraph, ProductService, true);
      List<LoadGroupModule> groups = FactLocator.Resolve<ILoadGroupsEt200SFact>(this).First(fac => fac.Device == device).LoadGroupsElectronicModules.ToList();

      foreach (Module failsafePowerModule in existingFailsafePowerModules)
      {
        // Groups without a supplying module are skipped by the null test before Ids are compared.
        LoadGroupModule group = groups.FirstOrDefault(lg => lg.ModuleWithSupply != null && lg.ModuleWithSupply.Id == failsafePowerModule.Id);
        // Because && binds tighter than ||, a module qualifies when it is a "DigitalOutput"
        // outside "Failsafe", or when it is in "Sil2" regardless of the other two groups.
        if (group != null && group.Modules.Any(mod => ProductService.IsMemberOfArticleGroup(mod.Mlfb, "DigitalOutput") && !ProductService.IsMemberOfArticleGroup(mod.Mlfb, "Failsafe") || ProductService.IsMemberOfArticleGroup(mod.Mlfb, "Sil2")))
        {
          ConstraintViolations.Add(new RuleConstraintViolation()
                                   {
                                     Object = device,
                                     Rule = this
                                   });
          return;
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
