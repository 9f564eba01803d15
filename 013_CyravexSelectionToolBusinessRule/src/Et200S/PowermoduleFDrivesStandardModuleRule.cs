/*
 * Reports an error on an ET200_S device whose Failsafe isn't "Standard" when a motor starter load
 * group supplied by a PowermodulePmdFprofisafe module also holds modules other than failsafe motor
 * starters and brake controls. It reads the device's ILoadGroupsEt200SFact and walks
 * LoadGroupsMotorStarter. Groups with no such module, or not supplied by one, are skipped.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.ET200S.Facts;
using System;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.ET200S
{
    public class PowermoduleFdrivesStandardModuleRule : BaseDeviceRuleEt200S
    {
        public PowermoduleFdrivesStandardModuleRule()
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

            // First requires a fact for this device. If there is none it throws
            // InvalidOperationException instead of returning.
            var loadGroupList = FactLocator.Resolve<ILoadGroupsEt200SFact>(this).First(fac => fac.Device == device);

            foreach (var lg in loadGroupList.LoadGroupsMotorStarter)
            {
                // A group without any PowermodulePmdFprofisafe module is skipped,
                // so later groups are still examined.
                if (!lg.Modules.Any(mod => ProductService.IsMemberOfArticleGroup(mod.Mlfb, "PowermodulePmdFprofisafe"))) continue;

                var Powermodule = lg.ModuleWithSupply;

                // A group not supplied by a PowermodulePmdFprofisafe module is skipped as well.
                if (!ProductService.IsMemberOfArticleGroup(Powermodule.Mlfb, "PowermodulePmdFprofisafe"))
                {
                    continue;
                }

                // Example: a group made of the supplying module, a brake control and a motor
                // starter in both MotorStarter and Failsafe passes. Adding a motor starter outside
                // Failsafe, or any module that isn't a motor starter, adds one violation and ends
                // the check.
                if (lg.Modules.Where(mod => mod != Powermodule && !ProductService.IsMemberOfArticleGroup(mod.Mlfb, "BrakeControl")).Any(mod => !ProductService.IsMemberOfArticleGroup(mod.Mlfb, "MotorStarter") || !ProductService.IsMemberOfArticleGroup(mod.Mlfb, "Failsafe")))
                {
                    ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this });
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
