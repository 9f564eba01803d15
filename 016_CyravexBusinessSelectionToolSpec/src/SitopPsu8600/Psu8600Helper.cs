using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Business.SelectionTool.Specific.SitopPsu8600
{
    /// <summary>
    /// Rack and slot setup for the rack-mounted power supply variant.
    /// </summary>
    public static class Psu8600Helper
    {
        public static Rack CreateRack(ISolutionGraph solutionGraph, Device device)
        {
            var rack = solutionGraph.CreateRack(device, "6ES5710-8MA11");
            // Zero proposed quantity keeps the rack itself out of the proposed order.
            rack.ProposedOrderQuantity = 0;
            rack.Properties.Add("RackLength", "Auto");

            return rack;
        }

        public static Rack CreateRackAndSlots(ISolutionGraph solutionGraph, Device device)
        {
            var rack = CreateRack(solutionGraph, device);

            // Create the slots for the rack
            CreateSlots(solutionGraph, rack);

            return rack;
        }

        /// <summary>
        /// Returns false when slots already exist or none were created.
        /// </summary>
        public static bool CreateSlots(ISolutionGraph solutionGraph, Rack rack)
        {
            //we don't create any additional slots when there is already one, because this would be the only slot we could ever place something on
            if (solutionGraph.GetSlots(rack).Any())
            {
                return false;
            }

            var slotNames = GetSlotNames();
            var result = solutionGraph.CreateSlots(rack, slotNames);

            return result.Any();
        }

        private static IEnumerable<string> GetSlotNames()
        {
            const int maxSlotCount = 6;

            // The loop is inclusive, so it yields seven names, "0" through "6".
            for (var i = 0; i <= maxSlotCount; i++)
            {
                yield return $"{i:d}";
            }
        }
    }
}
