/*
 * Adds an error when two "PowermoduleConnectionPmx" modules of a non-ProfiSafe ET200_S device sit
 * in neighbouring slots. The modules are ordered by slot position in the rack. For each one, the
 * module in its successor slot is looked up. If that module is also a connection module, one
 * violation is added, the device and graph are retracted, and checking stops.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200S
{
    public class ConnectionModulesNextToEachOtherRule : BaseDeviceRuleEt200S
    {
        public ConnectionModulesNextToEachOtherRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (device.Properties.GetKeyValue("FailsafeType") as string == "ProfiSafe")
            {
                return;
            }
            // The ordered query is not materialized, so Count, the loop and each Contains call
            // evaluate it again.
            var conModulesPluggedInRacks = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "PowermoduleConnectionPmx", deviceGraph, ProductService).OrderBy(mod => ArticleHelper.GetSlot(deviceGraph, mod).SlotPositionInRack);  // PMX13/14/15/15_FX1, PMXxxx_FX3
            // With fewer than two connection modules, no pair can be adjacent.
            if (conModulesPluggedInRacks.Count() < 2)
            {
                return;
            }
            foreach (var mod in conModulesPluggedInRacks)
            {
                // A module without a successor slot, such as one in the last slot, is skipped.
                var nextSlot = SlotHelper.GetSuccessorSlot(deviceGraph, ArticleHelper.GetSlot(deviceGraph, mod));
                if (null == nextSlot)
                    continue;

                var nextModule = SlotHelper.GetModule(deviceGraph, nextSlot);
                // An empty successor slot is skipped for this module only; later modules are still examined.
                if (null == nextModule)
                    continue;

                // Example: with connection modules at positions 3 and 4, the module at 3 finds the
                // module at 4 in the candidate list, and the violation is raised.
                if (conModulesPluggedInRacks.Contains(nextModule))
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
