/*
 * Builds an S7-1500 rack and its slots in the solution graph, and tells whether an article is a
 * power module. Unlike the S7-1200 variant, the rack is proposed for ordering (quantity 1, IsOrder
 * set). Its length is written through SetProperty rather than Properties.Add. Slot types are
 * looked up by the rack's article number and its RackType, so RackType must be set before
 * CreateSlots runs.
 */
namespace Cyravex.Business.SelectionTool.Specific.Controller.S71500
{
    using System;
    using System.Linq;

    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Business.SelectionTool.Services;

    using Rack = Cyravex.Business.SelectionTool.Model.Rack;

    public static class S71500Helper
    {
        public static Rack CreateRack(ISolutionGraph solutionGraph, Device device)
        {
            var rack = solutionGraph.CreateRack(device, "6ES7590-1AB60-0AA0");
            rack.ProposedOrderQuantity = 1;
            rack.IsOrder = true;
            rack.SetProperty("RackLength", "Auto");

            return rack;
        }

        public static void CreateSlots(IProductService productService, ISolutionGraph solutionGraph, Rack rack)
        {
            // The query is lazy, so the product service is only asked when the foreach below runs.
            var slots = productService.GetSlotTypes(rack.Mlfb, "S7_1500", rack.RackType).OrderBy(slot => slot.SlotPositionInRack).Select(SolutionFactory.CreateSlot);

            foreach (var slot in slots)
            {
                RackHelper.AddSlot(solutionGraph, rack, new[] { slot });
            }
        }

        public static bool IsPowerModule(IProductService productService, string mlfb)
        {
            // Both null and empty article numbers are rejected with ArgumentNullException before
            // the product service is asked.
            if (string.IsNullOrEmpty(mlfb))
            {
                throw new ArgumentNullException("mlfb");
            }

            return productService.IsMemberOfArticleGroup(mlfb, "Powermodule");
        }
    }
}
