/*
 * Adds a warning for an ET200_S device when the predecessor slot of a "PowermodulePmdF3" module is
 * empty, or holds a module outside the PmdF1, PmdF2 and PmdF4 groups. Each F3 module's slot is
 * found, then its predecessor slot through GetPredecessorSlot with true; a missing slot or
 * predecessor skips that module. The first offending module adds one violation and ends the check.
 * Unlike the error rules, this rule retracts no facts.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200S
{
    public class PowermoduleF3NotNextToF1F2F4Rule : BaseDeviceRuleEt200S
    {
        public PowermoduleF3NotNextToF1F2F4Rule()
        {
            RuleType = "Warning";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }
            
            // Only "PowermodulePmdF1", "PowermodulePmdF2" and "PowermodulePmdF4" are accepted as predecessors.
            var F2plusPm = new List<string>() { "PowermodulePmdF1", "PowermodulePmdF2", "PowermodulePmdF4" };

            var pmF3PluggedInRacks = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "PowermodulePmdF3", deviceGraph, ProductService).ToList();

            if (!pmF3PluggedInRacks.Any())
            {
                return;
            }
            foreach (var mod in pmF3PluggedInRacks)
            {
                var modslot = ArticleHelper.GetSlot(deviceGraph, mod);
                if (null == modslot)
                    continue;

                var predslot = SlotHelper.GetPredecessorSlot(deviceGraph, modslot, true);
                if (null == predslot)
                    continue;

                var predmod = SlotHelper.GetModule(deviceGraph, predslot);
                // An existing but empty predecessor slot counts as a violation, unlike a missing
                // slot, which is skipped above.
                if (null == predmod)
                {
                    ConstraintViolations.Add(new RuleConstraintViolation
                        {
                            Object = device,
                            Rule = this,
                        });

                    return;
                }

                // All article groups of the predecessor are intersected with the accepted list, so
                // a match in any one of them is enough. For example, groups {"PowermodulePmdF2",
                // "X"} pass.
                if (!ProductService.GetArticleGroupNames(predmod.Mlfb).ToList().Intersect(F2plusPm).Any())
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
