/*
 * Gives each module of a ScalanceX300 device that has no outgoing slots the slot types
 * ProductService lists for its Mlfb under ScalanceXR300, ordered by SlotPositionInRack. The slots
 * go into the global graph. The device subgraph is replaced only if at least one slot was added.
 * Then inserts a passed fact.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Rule;
using Cyravex.Rule.Fact;

namespace Cyravex.SelectionTool.Business.Rules.ScalanceX300.Auto
{
    public class SetSlotsToModulesAutoRule : BaseDeviceAutoRule
    {

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "ScalanceX300" == d.DeviceTypeId);
        }
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var graph = FactLocator.ResolveGlobal<ISolutionGraph>();
            var device = GetDevice(deviceGraph);
            var modules = DeviceHelper.GetModules(deviceGraph, device);
            bool modifiedDevice = false;

            foreach (var module in modules)
            {
                // Modules that already have slots are skipped, so repeated runs add nothing.
                if (ModuleHelper.GetSlotsOutgoing(deviceGraph, module).Any())
                {
                    continue;
                }

                // Slot types are looked up under the literal ScalanceXR300 type, not under the
                // device's own DeviceTypeId.
                var structureST = ProductService.GetSlotTypes(module.Mlfb, "ScalanceXR300");
                var sortedStructures = structureST.OrderBy(st => st.SlotPositionInRack);

                foreach (var stype in sortedStructures.Select(SolutionFactory.CreateSlot))
                {
                    ModuleHelper.AddSlot(graph, module, stype);
                    modifiedDevice = true;
                }
            }
            if (modifiedDevice)
            {
                RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, graph, FactLocator);
            }
        }

        public override void Then()
        {
            base.Then();
            FactLocator.Insert(new RulePassedFact<SetSlotsToModulesAutoRule>(), this);
        }

    }
}
