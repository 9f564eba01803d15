/*
 * Makes sure every rack of an HCS4200 device has a rack type and slots, and does this work in
 * OnDeviceSelected. A rack without a type becomes Central if no rack is central yet, and Extension
 * otherwise. Central racks get their slots from RuleHelper and extension racks from
 * SetAndChangeSlotsForExtentionRack. The device subgraph is replaced once if either reports a
 * change. Then only runs the base logic and calls MarkAsDone.
 */
namespace Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS4200.Auto
{
    using System.Linq;

    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.SelectionTool.Business.Rules.Base;
    using Cyravex.Rule;

    public class SetRackInfoAutoRule : BaseDeviceAutoRule
    {
        private const string Cim = "CIM";

        public SetRackInfoAutoRule()
        {
            RuleType = "Auto";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            var device = GetDevice(deviceGraph);

            var allRacks = DeviceHelper.GetRacks(deviceGraph, device, false).ToList();
            if (allRacks.Count < 1)
            {
                return;
            }

            var result = false;
            foreach (var rack in allRacks)
            {
                // Recounted for each rack, so a rack made central earlier in the loop stops later
                // racks from also becoming central. For example, with two untyped racks, the first
                // sees 0 central racks and becomes Central; the second sees 1 and becomes
                // Extension.
                var centralRackCount = allRacks.Count(ra => ra.RackType == "Central");

                if (string.IsNullOrEmpty(rack.RackType))
                {
                    rack.RackType = centralRackCount < 1 ? "Central" : "Extension";
                }                                
                else if(centralRackCount < 1)
                {
                    // A rack that already has a type is switched to Central only while no rack is
                    // central. An all-Extension list therefore gets its first rack turned into
                    // Central.
                    rack.RackType = "Central";
                }

                if (rack.RackType == "Central")
                {
                    // The compound OR keeps the result true once any rack has changed, while slot
                    // setup still runs for every rack.
                    result |= RuleHelper.SetAndChangeSlots(ProductService, solutionGraph, device, rack);
                }
                else
                {
                    result |= SetAndChangeSlotsForExtentionRack(device, rack);
                }
            }

            if(result)
            {
                RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
            }
        }

        /// <summary>
        /// Fills an extension rack with slots from the product service, ordered by
        /// SlotPositionInRack, but only if it has no slots yet. It returns false when there are no
        /// slot types or when slots already exist, so a rack is never filled twice. Slots named CIM
        /// in any letter case are added but hidden.
        /// </summary>
        private bool SetAndChangeSlotsForExtentionRack(Device device, Rack rack)
        {
            var slotTypes = ProductService.GetSlotTypes(rack.Mlfb, device.DeviceTypeId, rack.RackType).ToList();

            if (!slotTypes.Any())
            {
                return false;
            }

            var slots = RackHelper.GetSlots(SolutionGraph, rack);

            if (slots.Any())
            {
                return false;
            }

            var availableSlots = slotTypes
                .OrderBy(item => item.SlotPositionInRack)
                .Select(SolutionFactory.CreateSlot)
                .ToList();

            foreach (var slot in availableSlots)
            {
                if (slot.Name.Equals(Cim, System.StringComparison.InvariantCultureIgnoreCase))
                {
                    slot.Visible = false;
                }

                RackHelper.AddSlot(SolutionGraph, rack, slot);
            }            

            return true;
        }

        public override void Then()
        {
            base.Then();

            this.MarkAsDone<SetRackInfoAutoRule>();             
        }

        public override bool When()
        {
            var whenReturn = base.When();

            if (whenReturn == false)
            {
                return false;
            }
            return IterateDevices(d => "SIPLUS_HCS4200" == d.DeviceTypeId);
        }
    }
}
