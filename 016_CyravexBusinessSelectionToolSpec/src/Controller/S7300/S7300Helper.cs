/*
 * Creates one or more S7-300 racks for a device and fills a rack with slots. CreateRacks is an
 * iterator, so nothing is created until the caller enumerates it. Enumerating it twice creates the
 * racks twice. CreateSlots then adds one slot per slot type in position order.
 */
namespace Cyravex.Business.SelectionTool.Specific.Controller.S7300
{
    using System.Collections.Generic;
    using System.Linq;
    using Model;
    using Cyravex.Business.SelectionTool.Services;

    public static class S7300Helper
    {
        public static IEnumerable<Rack> CreateRacks(ISolutionGraph solutionGraph, Device device, int rackCount = 1)
        {
            // A rackCount of zero or less yields no racks.
            for (int i = 0; i < rackCount; i++)
            {
                // The check runs before each rack is created. The rack is Central only if GetRacks
                // returns none for the device at that moment, and Extension otherwise.
                bool hasRack = solutionGraph.GetRacks(device).Any();
                Rack rack = solutionGraph.CreateRack(device, "6ES7390-1AB60-0AA0");
                rack.ProposedOrderQuantity = 1;
                rack.Properties.Add("RackLength", "Auto");
                rack.RackType = hasRack ? "Extension" : "Central";

                yield return rack;
            }
        }

        public static void CreateSlots(IProductService productService, ISolutionGraph solutionGraph, Rack rack)
        {
            // Slot types are always requested for the "Central" layout, whatever RackType the rack
            // carries.
            var slotTypes = productService.GetSlotTypes(rack.Mlfb, "S7_300", "Central").OrderBy(item => item.SlotPositionInRack);
            foreach (var slotType in slotTypes)
            {
                var slot = SolutionFactory.CreateSlot(slotType);
                RackHelper.AddSlot(solutionGraph, rack, new[] { slot });
            }
        }
    }
}
