using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Business.SelectionTool.Specific.IndustrialCommunication
{
    public static class Helper
    {
        public const int BasisSlotCount = 1;
        #region Factory
        /// <summary>Creates a new rack on the submitted solution for the submitted device</summary>
        /// <param name="solutionGraph">The Solutiongraph where the rack will be created</param>
        /// <param name="device">The device to which a rack should be created</param>
        /// <param name="slotCount">The number of slots on the rack</param>
        /// <returns>A new rack on the solution for the submitted device</returns>
        public static Rack CreateNewRack(ISolutionGraph solutionGraph, Device device, int slotCount)
        {            
            // The rack always uses this fixed order number, whatever the device is. An order
            // quantity of 0 means the rack is not proposed for ordering by default.
            var rack = solutionGraph.CreateRack(device, "6ES5710-8MA11");
            rack.ProposedOrderQuantity = 0;
            var slots = new List<string>();
            // Slots are named with zero-based numbers in the form "0", "1", …, up to slotCount-1.
            // A slotCount of zero or less creates a rack with no slots.
            for (int i = 0; i < slotCount; i++)
            {
                slots.Add($"{i:d}");
            }

            solutionGraph.CreateSlots(rack, slots);
            return rack;
        }
        #endregion        
    }
}
