/*
 * Completes rack data for ScalanceXM400 devices. Untyped racks become Central or Extension, racks
 * without slots get catalogue slots sorted by position, and the device subgraph is replaced in the
 * global solution graph. Then inserts a RulePassedFact for this rule, and When gates on base.When
 * and the ScalanceXM400 filter.
 */
using System.Linq;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule.Fact;

namespace Cyravex.SelectionTool.Business.Rules.ScalanceXM400.Auto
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

            // A device without racks is skipped, and its subgraph is not replaced.
            if (racks.Count < 1)
            {
                return;
            }

            foreach (var rack in racks)
            {
                if (string.IsNullOrEmpty(rack.RackType))
                {
                    // Types are assigned in list order and the count sees racks already set to
                    // Central, so the first untyped rack becomes Central only when no rack is
                    // Central. For example, two untyped racks become Central then Extension.
                    rack.RackType = racks.Count(ra => ra.RackType == "Central") < 1 ? "Central" : "Extension";
                }

                if (!RackHelper.GetSlots(deviceGraph, rack).Any())
                {
                    // The slots go into the global solution graph, and the rack type set above
                    // drives the catalogue lookup.
                    SetSlots(solution, device, rack);
                }
            }

            RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solution, FactLocator);
        }

        private void SetSlots(ISolutionGraph deviceGraph, Device device, Rack rack)
        {
            var slotsTypes = ProductService.GetSlotTypes(rack.Mlfb, device.DeviceTypeId, rack.RackType);

            // A null or empty lookup leaves the rack without slots.
            if (slotsTypes == null || !slotsTypes.Any())
            {
                return;
            }

            var sortedSlotTypes = slotsTypes.OrderBy(item => item.SlotPositionInRack).ToList();

            var slots =
                sortedSlotTypes.Select(SolutionFactory.CreateSlot);

            foreach (var slot in slots)
            {
                RackHelper.AddSlot(deviceGraph, rack, slot);
            }
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => d.DeviceTypeId == "ScalanceXM400");
        }

        public override void Then()
        {
            base.Then();
            FactLocator.Insert(new RulePassedFact<SetRackInfoAutoRule>(), this);
        }
    }
}
