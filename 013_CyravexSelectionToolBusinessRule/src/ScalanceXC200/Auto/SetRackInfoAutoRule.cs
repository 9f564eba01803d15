/*
 * Completes rack data for ScalanceXC200 devices. Each untyped rack becomes an Extension rack, and
 * each rack without slots gets slots from the product catalogue for its order number, device type
 * and rack type. The device subgraph is then replaced in the global solution graph, and Then
 * inserts a RulePassedFact for this rule.
 */
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule.Fact;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.ScalanceXC200.Auto
{
    public class SetRackInfoAutoRule : BaseDeviceAutoRule
    {
        public SetRackInfoAutoRule()
        {
            RuleType = "Auto";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var solution = FactLocator.ResolveGlobal<ISolutionGraph>();
            var device = GetDevice(deviceGraph);
            var racks = DeviceHelper.GetRacks(deviceGraph, device).ToList();

            // A device without racks is left as it is, and its subgraph is not replaced.
            if (racks.Count >= 1)
            {
                foreach (var rack in racks)
                {
                    // The rack type is set before SetSlots because the catalogue lookup depends on
                    // it.
                    if (string.IsNullOrEmpty(rack.RackType))
                    {
                        rack.RackType = "Extension";
                    }

                    if (!RackHelper.GetSlots(deviceGraph, rack).Any())
                    {
                        // The new slots are added to the global solution graph, not to the device
                        // graph.
                        SetSlots(solution, device, rack);
                    }
                }

                RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solution, FactLocator);
            }
        }

        private void SetSlots(ISolutionGraph deviceGraph, Device device, Rack rack)
        {
            var slotTypes = ProductService.GetSlotTypes(rack.Mlfb, device.DeviceTypeId, rack.RackType).ToList();

            // When no slot types are found, the rack stays without slots.
            if (!slotTypes.Any())
            {
                return;
            }
            // Sorting by SlotPositionInRack adds the slots in rack position order.
            var sortedSlotTypes = slotTypes.OrderBy(item => item.SlotPositionInRack).ToList();
            
            var slots = sortedSlotTypes
                .Select(SolutionFactory.CreateSlot);

            foreach (var slot in slots)
            {
                RackHelper.AddSlot(deviceGraph, rack, slot);
            }
        }

        public override void Then()
        {
            base.Then();
            FactLocator.Insert(new RulePassedFact<SetRackInfoAutoRule>(), this);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "ScalanceXC200" == d.DeviceTypeId);
        }
    }
}
