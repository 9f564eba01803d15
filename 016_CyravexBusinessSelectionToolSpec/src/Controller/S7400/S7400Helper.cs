/*
 * Creates S7-400 racks for a device and fills a rack with slots. CreateRacks works lazily like the
 * S7-300 variant, but proposes an order quantity of zero. CreateSlots looks slot types up by the
 * rack's own RackType. It must therefore run on racks that CreateRacks has already yielded, where
 * that type is set.
 */
namespace Cyravex.Business.SelectionTool.Specific.Controller.S7400
{
    using System.Collections.Generic;
    using System.Linq;

    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Business.SelectionTool.Services;

    public static class S7400Helper
    {
        public static IEnumerable<Rack> CreateRacks(ISolutionGraph solutionGraph, Device device, int rackCount = 1, bool highAvailability = false)
        {
            for (int i = 0; i < rackCount; i++)
            {
                // Central is chosen only when GetRacks finds no rack for the device just before
                // this one is created. Every later rack is an Extension.
                bool hasRack = solutionGraph.GetRacks(device).Any();
                Rack rack = solutionGraph.CreateRack(device, "6ES7400-1TA01-0AA0");
                rack.ProposedOrderQuantity = 0;
                rack.Properties.Add("RackLength", "Auto");
               
                rack.RackType = hasRack ? "Extension" : "Central";

                yield return rack;
            }
        }

        public static void CreateSlots(IProductService productService, ISolutionGraph solutionGraph, Rack rack)
        {
            // RackType selects which slot layout the product service returns. Central and
            // Extension racks can therefore get different slots.
            var rackType = rack.RackType;

            var slotTypes = productService.GetSlotTypes(rack.Mlfb, "S7_400", rackType).OrderBy(item => item.SlotPositionInRack);
            foreach (var slotType in slotTypes)
            {
                var slot = SolutionFactory.CreateSlot(slotType);
                RackHelper.AddSlot(solutionGraph, rack, new[] { slot });
            }
        }
    }
}
