/*
 * Reports an ET200_S device when its first PM-D F1/F2 power module, taken by slot position in the
 * rack, has no accessory from the "TMPmdF1_2" group. Unlike the other rules here, the check runs
 * in two phases. OnDeviceSelected only records the graph and the device as a pair in WhenResults,
 * and Then reads those pairs back and does the work. Each recorded device is checked on its own,
 * so one Then call can report several devices.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.Rules;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200S
{
    /// <summary>
    ///     Beschreibung: ERROR: Das erste Powermodul PM-D F1/F2 hat kein passendes Terminalmodul (Art. Gr. 'TMPmdF1_2').
    ///     Status: OK
    /// </summary>
    public class TerminalmoduleFirstPmdF1F2NotPfRule : BaseDeviceRuleEt200S
    {
        public TerminalmoduleFirstPmdF1F2NotPfRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device) return;

            // Then depends on this order, graph first and device second, when it unpacks each
            // result.
            WhenResults.Add(new RuleConstraint(new object[] { deviceGraph, device }, this));
        }

        public override void Then()
        {
            base.Then();
            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            if (solutionGraph == null)
                throw new System.NullReferenceException(nameof(solutionGraph));

            // An entry that does not have exactly two items, or whose items have the wrong types,
            // is skipped rather than causing a failure.
            foreach (object[] resultObjects in GetWhenResultObjects<object[]>())
            {
                if (resultObjects.Length != 2) continue;

                var graph = resultObjects[0] as ISolutionGraph;
                var device = resultObjects[1] as Device;
                if (null != graph && null != device)
                {
                    // Sorting by SlotPositionInRack makes First the module with the lowest slot
                    // position; later power modules from these two groups are not checked.
                    var pluggedPmdF1AndF2Modules = SolutionProductHelper
                        .GetPluggedModulesInRacksByArticleGroups(device, new List<string> { "PowermodulePmdF1", "PowermodulePmdF2" }, graph, ProductService, false)
                        .OrderBy(mod => ArticleHelper.GetSlot(graph, mod).SlotPositionInRack)
                        .ToList();
                    if (!pluggedPmdF1AndF2Modules.Any()) continue;

                    Module pmdModule = pluggedPmdF1AndF2Modules.First();
                    if (!ModuleHelper.GetAccessories(graph, pmdModule)
                        .Any(acc => ProductService.IsMemberOfArticleGroup(acc.Mlfb, "TMPmdF1_2")))
                    {
                        ConstraintViolations.Add(new RuleConstraintViolation() { Object = device, Rule = this });
                        FactLocator.Retract(device);
                        FactLocator.Retract(graph);
                    }
                }
            }
        }

        public override bool When()
        {
            if (!base.When()) return false;

            return IterateDevices(d => d.DeviceTypeId == "ET200_S");
        }
    }
}
