/*
 * Adds an error for a non-ProfiSafe ET200_S device when any of its "SoftStarter" modules belongs
 * to one of its solution-local load groups, taken from the matching ILoadGroupsEt200SFact. The
 * check ends without a violation when there is no device, no soft starter, no fact, or no
 * solution-local group. The first group that shares a soft starter adds one violation, retracts
 * the device and graph, and stops the check.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.ET200S.Facts;

namespace Cyravex.SelectionTool.Business.Rules.ET200S
{
    public class SoftstarterInSolutionLocalLoadgroupRule : BaseDeviceRuleEt200S
    {
        public SoftstarterInSolutionLocalLoadgroupRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            if(device == null)
                return;

            if (device.Properties.GetKeyValue("FailsafeType") as string == "ProfiSafe")
            {
                return;
            }
            // The list is materialized so each group is intersected against the same fixed set.
            var ssmodulesPluggedInRacks = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "SoftStarter", deviceGraph, ProductService).ToList();
            if (!ssmodulesPluggedInRacks.Any())
            {
                return;
            }

            var loadGroupsFact = FactLocator.Resolve<ILoadGroupsEt200SFact>(this).FirstOrDefault(fact => fact.Device == device);
            if (loadGroupsFact == null)
            {
                return;
            }
            if (!loadGroupsFact.LoadGroupsSolutionLocal.Any())
            {
                return;
            }
            foreach (var lg in loadGroupsFact.LoadGroupsSolutionLocal)
            {
                // Intersect uses default equality, and one shared module is enough. For example, a
                // group holding modules A and B, where B is a soft starter, triggers the
                // violation.
                if (lg.Modules.Intersect(ssmodulesPluggedInRacks).Any())
                {
                    ConstraintViolations.Add(new RuleConstraintViolation
                        {
                            Object = device,
                            Rule = this,
                        });
                    FactLocator.Retract(device);
                    FactLocator.Retract(deviceGraph);
                    return;
                }
            }
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "ET200_S" == d.DeviceTypeId);
        }
    }
}
