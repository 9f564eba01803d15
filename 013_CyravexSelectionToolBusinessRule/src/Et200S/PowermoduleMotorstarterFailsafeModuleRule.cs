/*
 * Reports an error on an ET200_S device whose Failsafe isn't "Standard" when a motor starter load
 * group holds at least one Failsafe module and is supplied by a module in both the Standard and
 * PowermoduleMotorstarter article groups. The load groups come from the device's
 * ILoadGroupsEt200SFact. The first such group adds a violation, retracts the device and graph, and
 * stops the check.
 */
using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.ET200S.Facts;

namespace Cyravex.SelectionTool.Business.Rules.ET200S
{
    public class PowermoduleMotorstarterFailsafeModuleRule : BaseDeviceRuleEt200S
    {
        public PowermoduleMotorstarterFailsafeModuleRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            if (device.Properties.GetKeyValue("Failsafe") as string == "Standard")
            {
                return;
            }

            // First throws if no fact exists for this device.
            var loadGroupList = FactLocator.Resolve<ILoadGroupsEt200SFact>(this).First(fac => fac.Device == device);

            foreach (var lg in loadGroupList.LoadGroupsMotorStarter)
            {
                // At least one module in load group, which belongs to failsafe modules.
                if (!lg.Modules.Any(mod => ProductService.IsMemberOfArticleGroup(mod.Mlfb, "Failsafe"))) continue;

                var powerModule = lg.ModuleWithSupply;

                var articleGroups = ProductService.GetArticleGroupNames(powerModule.Mlfb).ToList();
                // Both names must be present: a supply module only in PowermoduleMotorstarter, or
                // only in Standard, passes.
                if (articleGroups.Contains("Standard") && articleGroups.Contains("PowermoduleMotorstarter"))
                {
                    ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this });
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
