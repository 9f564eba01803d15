using System.Linq;

using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Filters;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.SelectionTool.Business.Rules.S7_1200.Auto
{
    public class SetSignalBoardSlotToCpuAutoRule : BaseDeviceAutoRule
    {
        public override bool When()
        {
            if (!base.When()) return false;

            return IterateDevices(d => d.DeviceTypeId == "S7_1200");
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            // Select solution graph
            var solution = FactLocator.ResolveGlobal<ISolutionGraph>();

            // Select the device
            var device = GetDevice(deviceGraph);

            // Select all modules, which the signal board has to be plugged to
            var modules = DeviceHelper.GetModules(deviceGraph, device, false);

            var cpuRuleApplied = false;
            foreach (var module in modules)
            {
                // Check for outgoing slots.
                if (ModuleHelper.GetSlotsOutgoing(deviceGraph, module).Any())
                    continue;

                // Check if module is central module
                if (ProductService.HasRackInformation(module.Mlfb, device.DeviceTypeId))
                {
                    // Check types an create and assign new SlotContainer (or signalboard slot) for all slot types
                    var slotTypes = ProductService.GetSlotTypes(module.Mlfb, device.DeviceTypeId, GraphProperties.Rack.RackType.Central);
                    // Slots are created in rack position order, one for each central slot type of
                    // the module.
                    foreach (var slot in slotTypes.OrderBy(st => st.SlotPositionInRack).Select(SolutionFactory.CreateSlot))
                    {
                        // Slots are added to the global solution graph, not to the device
                        // subgraph, which is then replaced below.
                        ModuleHelper.AddSlot(solution, module, slot);

                        cpuRuleApplied = true;
                    }
                }
            }

            // Replace device subgraph into solution graph
            if (cpuRuleApplied)
                RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solution, FactLocator);
        }

        /// <summary>
        /// On the completation of the rule
        /// </summary>
        public override void Then()
        {
            base.Then();
            // Records completion so AllAutoRulesCompletedRule can proceed.
            FactLocator.Insert(new RulePassedFact<SetSignalBoardSlotToCpuAutoRule>(), this);
        }
    }
}
