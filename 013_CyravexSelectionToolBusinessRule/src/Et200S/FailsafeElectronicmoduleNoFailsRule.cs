/*
 * Reports an error on an ET200_S device when a failsafe electronic module sits in a load group
 * whose supplying module has FailsafeType "None". It collects the failsafe electronic modules
 * plugged in the racks and fetches the device's ILoadGroupsEt200SFact from the FactLocator. For
 * each module it then finds the load group that lists it and checks that group's ModuleWithSupply.
 * The first offending module adds one violation that names it, retracts the device and its graph,
 * and ends the check.
 */
using System;
using System.Linq;
using Cyravex.SelectionTool.Business.Rules.ET200S.Facts;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200S
{
    public class FailsafeElectronicmoduleNoFailsRule : BaseDeviceRuleEt200S
    {
        public FailsafeElectronicmoduleNoFailsRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            // Devices whose Failsafe property is "Standard" are skipped. A value that isn't a
            // string becomes null through the as cast, so that device is still checked.
            if (device.Properties.GetKeyValue("Failsafe") as string == "Standard")
            {
                return;
            }

            var electronicModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "ElectronicModuleFailsafe", deviceGraph, ProductService).ToList();

            if (!electronicModules.Any())
            {
                return;
            }

            var loadGroupList = FactLocator.Resolve<ILoadGroupsEt200SFact>(this).FirstOrDefault(fact => fact.Device == device);

            if (loadGroupList == null)
            {
                return;
            }

            foreach (var electronicModule in electronicModules)
            {
                // A module is matched to its group by Contains on the group's module list, so the
                // first group that lists it is used.
                var loadGroup = loadGroupList.LoadGroupsElectronicModules.FirstOrDefault(lg => lg.Modules.Contains(electronicModule));

                // should never happen, missing a load group
                if (loadGroup == null)
                {
                    return;
                }

                var powerModule = loadGroup.ModuleWithSupply;
                if (null == powerModule)
                {
                    return;
                }

                // Only the exact string "None" counts. A supply module with any other
                // FailsafeType, or with none, lets the loop move on to the next electronic module.
                if (powerModule.Properties.GetKeyValue("FailsafeType") as string == "None")
                {
                    ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this, InvolvedObjects = new object[] { electronicModule } });
                    FactLocator.Retract(device);
                    FactLocator.Retract(deviceGraph);
                    return;
                }
            }
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "ET200_S" == d.DeviceTypeId);
        }
    }
}
