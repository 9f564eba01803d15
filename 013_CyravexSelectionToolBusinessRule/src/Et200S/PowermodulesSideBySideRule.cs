/*
 * Reports an error when two power modules of an ET200_S device sit next to each other. For each
 * module in the Powermodule article group, the rule looks at the module in the preceding slot. If
 * that module is also a Powermodule and neither module belongs to an exceptional group, the rule
 * adds one violation, retracts the device and its graph, and stops checking.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Business.Rules.ET200S
{
    public class PowermodulesSideBySideRule : BaseDeviceRuleEt200S
    {
        public PowermodulesSideBySideRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
                return;

            var modules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Powermodule", deviceGraph, ProductService).ToList();
            if (!modules.Any())
                return;

            // A pair of neighbouring modules is exempt when either module belongs to any of these
            // groups.
            var exceptionalAGNames = new List<string>()
            {
                "PowermodulePmeFpp",
                "PowermodulePmeFpm",
                "ContactMultiplier",
                "PowermoduleConnectionPmx",
                "PowermodulePmdF3",
                "PowermodulePmdF5"
            };

            foreach (var module in modules)
            {
                var slot = deviceGraph.GetSlot(module);
                if (null == slot)
                    continue;

                var predecessor = deviceGraph.GetPredecessorSlot(slot);
                if (null == predecessor)
                    continue;


                var predecessorModule = deviceGraph.GetModule(predecessor);
                if (null == predecessorModule)
                    continue;

                var predecessorModulesArticleGroups = ProductService.GetArticleGroupNames(predecessorModule.Mlfb).ToList();
                var powerModulesArticleGroups = ProductService.GetArticleGroupNames(module.Mlfb).ToList();

                if (!predecessorModulesArticleGroups.Contains("Powermodule"))
                    continue;

                // Example: predecessor groups {Powermodule} and module groups {Powermodule} give a
                // violation. If the module also lists ContactMultiplier, the intersection is not
                // empty and the pair is skipped.
                bool includesExceptionalAG = predecessorModulesArticleGroups.Intersect(exceptionalAGNames).Any();
                includesExceptionalAG |= powerModulesArticleGroups.Intersect(exceptionalAGNames).Any();
                if (includesExceptionalAG)
                    continue;

                ConstraintViolations.Add(new RuleConstraintViolation() { Object = device, Rule = this });
                FactLocator.Retract(device);
                FactLocator.Retract(deviceGraph);
                // Returning after the first violating pair means a device gets a single violation,
                // however many adjacent pairs it has.
                return;
            }
        }

        /// <summary>
        /// Rule condition
        /// </summary>
        /// <returns>true, if rule condition is fulfilled</returns>
        public override bool When()
        {
            if (!base.When())
                return false;

            return IterateDevices(d => "ET200_S" == d.DeviceTypeId);
        }
    }
}
