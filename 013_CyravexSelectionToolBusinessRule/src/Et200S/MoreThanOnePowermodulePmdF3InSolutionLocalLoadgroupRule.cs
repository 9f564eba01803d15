/*
 * Reports an error on an ET200_S device when any solution-local load group holds more than one
 * module of article group PowermodulePmdF3. Devices whose Failsafe is "Standard" or whose
 * FailsafeType is "ProfiSafe" are skipped. So is a device without a matching
 * ILoadGroupsEt200SFact.
 */
using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.ET200S.Facts;

namespace Cyravex.SelectionTool.Business.Rules.ET200S
{
    public class MoreThanOnePowermodulePmdF3InSolutionLocalLoadgroupRule : BaseDeviceRuleEt200S
    {
        public MoreThanOnePowermodulePmdF3InSolutionLocalLoadgroupRule()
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

            if (device.Properties.GetKeyValue("FailsafeType") as string == "ProfiSafe")
            {
                return;
            }

            var loadGroupList = FactLocator.Resolve<ILoadGroupsEt200SFact>(this).FirstOrDefault(fact => fact.Device == device);

            if (loadGroupList == null)
            {
                return;
            }

            foreach (var lg in loadGroupList.LoadGroupsSolutionLocal)
            {
                // The count is taken per group: two PmdF3 modules in one group fail, while one in
                // each of two groups passes. The first failing group adds a violation with no
                // involved objects, retracts the device and graph, and ends the check.
                if (lg.Modules.Count(mod => ProductService.IsMemberOfArticleGroup(mod.Mlfb, "PowermodulePmdF3")) > 1)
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
