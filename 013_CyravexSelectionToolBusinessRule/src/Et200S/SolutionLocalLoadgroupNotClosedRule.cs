/*
 * Adds a warning for an ET200_S device when a solution-local load group has a supplying module
 * that is not in "PowermodulePmdFX1" and has no "PowermoduleConnectionPmx" module in the same
 * group. Devices are skipped when Failsafe is "Standard", when FailsafeType is "ProfiSafe", when
 * there is no matching load-group fact, or when there are no solution-local groups. The first such
 * group adds one violation and ends the check; no facts are retracted.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.ET200S.Facts;

namespace Cyravex.SelectionTool.Business.Rules.ET200S
{
    public class SolutionLocalLoadgroupNotClosedRule : BaseDeviceRuleEt200S
    {
        public SolutionLocalLoadgroupNotClosedRule()
        {
            RuleType = "Warning";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            if (device == null)
                return;

            if (device.Properties.GetKeyValue("Failsafe") as string == "Standard")
            {
                return;
            }
            if (device.Properties.GetKeyValue("FailsafeType") as string == "ProfiSafe")
            {
                return;
            }
            var loadGroupsFact = FactLocator.Resolve<ILoadGroupsEt200SFact>(this).FirstOrDefault(fact => fact.Device == device);
            if (loadGroupsFact == null)
            {
                return;
            }

            if (!loadGroupsFact.LoadGroupsSolutionLocal .Any())
            {
                return;
            }

            foreach (var lg in loadGroupsFact.LoadGroupsSolutionLocal)
            {
                var mswitch = lg.ModuleWithSupply;
                // A group without a supplying module is not judged.
                if (null == mswitch)
                {
                    continue;
                }
                var conmod = lg.Modules.FirstOrDefault(m => ProductService.IsMemberOfArticleGroup(m.Mlfb, "PowermoduleConnectionPmx"));

                // Both conditions must hold. For example, a non-FX1 supply with no connection
                // module is flagged, while an FX1 supply passes even without a connection module.
                if ((!ProductService.IsMemberOfArticleGroup(mswitch.Mlfb, "PowermodulePmdFX1")) && (null == conmod))
                {
                    ConstraintViolations.Add(new RuleConstraintViolation
                        {
                            Object = device,
                            Rule = this,
                        });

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
