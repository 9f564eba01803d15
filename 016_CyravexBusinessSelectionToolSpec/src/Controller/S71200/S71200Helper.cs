/*
 * Adds an S7-1200 rack and its slots to the solution graph. CreateRack creates the rack on the
 * device with a fixed article number, a proposed order quantity of zero and an automatic rack
 * length. CreateSlots must run after that, because it reads the rack's article number to ask the
 * product service for the slot types.
 */
namespace Cyravex.Business.SelectionTool.Specific.Controller.S71200
{
    using System.Collections.Generic;
    using System.Linq;

    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Business.SelectionTool.Services;

    using Rack = Cyravex.Business.SelectionTool.Model.Rack;

    public static class S71200Helper
    {
        public static Rack CreateRack(ISolutionGraph solutionGraph, Device device)
        {
            var rack = solutionGraph.CreateRack(device, "6ES5710-8MA11");
            rack.ProposedOrderQuantity = 0;
            rack.Properties.Add("RackLength", "Auto");
            return rack;
        }
       
        public static IEnumerable<Slot> CreateSlots(IProductService productService, ISolutionGraph solutionGraph, Rack rack)
        {
            // Sorting by SlotPositionInRack makes the slots get attached, and returned, in rack
            // position order.
            var slots = productService.GetSlotTypes(rack.Mlfb, "S7_1200").OrderBy(item => item.SlotPositionInRack);

            var returnSlots = new List<Slot>();
            foreach (var slot in slots.Select(SolutionFactory.CreateSlot))
            {
                // Each slot is added on its own, so the rack gets its slots in sorted order.
                RackHelper.AddSlot(solutionGraph, rack, new[] { slot });
                returnSlots.Add(slot);
            }

            return returnSlots;
        }
    }
}
