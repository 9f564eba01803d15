/*
 * Gives a device a central rack with the fixed article number 6ES5710-8MA11 and a proposed order
 * quantity of zero. The rack is then filled with one slot for each slot type the product service
 * lists for it. CreateRackWithSlots runs CreateRack and then CreateSlots on the new rack.
 */
using System.Linq;

using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.Business.SelectionTool.Specific.IndustrialControls.SimocodeProS
{
	public static class SimocodeProSHelper
	{
		public static Rack CreateRack(ISolutionGraph solutionGraph, Device device)
		{
			var rack = solutionGraph.CreateRack(device, "6ES5710-8MA11");
			rack.ProposedOrderQuantity = 0;
			rack.RackType = "Central";
			return rack;
		}

		public static void CreateRackWithSlots(ISolutionGraph solutionGraph, IProductService productService, Device device)
		{
			var rack = CreateRack(solutionGraph, device);
			CreateSlots(productService, solutionGraph, rack);
		}

		public static void CreateSlots(IProductService productService, ISolutionGraph solutionGraph, Rack rack)
		{
			// Slot types are looked up by the rack's own article number and the "Central" type set
			// in CreateRack. They are sorted so that slots are added from the lowest rack position
			// up.
			foreach (var slotType in productService.GetSlotTypes(rack.Mlfb, "SimocodeProS", "Central").OrderBy(item => item.SlotPositionInRack))
			{
				var slot = SolutionFactory.CreateSlot(slotType);
				RackHelper.AddSlot(solutionGraph, rack, slot);
			}
		}
	}
}
