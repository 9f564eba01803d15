/*
 * Reports a non-standard ET200_S device when one of its "Sil2" modules lies in a load group whose
 * supplying power module is rated "Sil3". The device's ILoadGroupsEt200SFact, taken from the fact
 * locator, maps each Sil2 module to the first load group containing it. The supplying module's
 * failsafe type is then read from up to three property keys in turn. The first match adds a
 * violation, retracts the device and its graph, and stops.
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
  public class ElectronicmoduleFdoInSil3LoadGroupRule : BaseDeviceRuleEt200S
  {
    #region Constructors

    public ElectronicmoduleFdoInSil3LoadGroupRule()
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

      // not useable if FailSafe is STANDARD, or the FailSafeType is SolutionLocal.
      if (device.Properties.GetKeyValue("Failsafe") as string == "Standard")
      {
        return;
      }

      if (device.Properties.GetKeyValue("FailsafeType") as string == "SolutionLocal")
      {
        return;
      }

      // ToList fixes the Sil2 module set before the load groups are searched for each member.
      var sil2plugedModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Sil2", deviceGraph, ProductService).ToList();
      if (!sil2plugedModules.Any())
      {
        return;
      }

      var loadGroupsFact = FactLocator.Resolve<ILoadGroupsEt200SFact>(this).FirstOrDefault(fact => fact.Device == device);
      if (loadGroupsFact == null)
      {
        return;
      }

      if (!loadGroupsFact.LoadGroupsElectronicModules.Any())
      {
        return;
      }

      foreach (var sil2Module in sil2plugedModules)
      {
        // Membership is tested with Contains on the group's Modules, so a Sil2 module that appears
        // in no group is skipped.
        var loadgroup = loadGroupsFact.LoadGroupsElectronicModules.FirstOrDefault(group => group.Modules.Contains(sil2Module));

        if (loadgroup != null)
        {
          var powerModule = loadgroup.ModuleWithSupply;
          if (powerModule == null)
          {
            continue;
          }

          // Lookup order is "FailsafeType", then "FailsafeTypeSil2", then "FailsafeTypeSil2Sil3";
          // a later key is read only while the value so far is null or empty.
          var failsafeType = (object)null;
          powerModule.Properties.TryGetValue("FailsafeType", out failsafeType);
          // If a key is missing, TryGetValue leaves null, which IsStringAndNullOrEmpty treats as
          // empty, so the next fallback is tried.
          if (failsafeType.IsStringAndNullOrEmpty())
          {
            powerModule.Properties.TryGetValue("FailsafeTypeSil2", out failsafeType);
          }

          if (failsafeType.IsStringAndNullOrEmpty())
          {
            powerModule.Properties.TryGetValue("FailsafeTypeSil2Sil3", out failsafeType);
          }

          // Example: "FailsafeType" empty and "FailsafeTypeSil2Sil3" equal to "Sil3" ends on
          // "Sil3" and raises the violation; a value of "Sil2" passes.
          if (!failsafeType.IsStringAndNullOrEmpty() && failsafeType as string == "Sil3")
          {
            ConstraintViolations.Add(new RuleConstraintViolation(device, this));
            FactLocator.Retract(device);
            FactLocator.Retract(deviceGraph);
            return;
          }
        }
      }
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
