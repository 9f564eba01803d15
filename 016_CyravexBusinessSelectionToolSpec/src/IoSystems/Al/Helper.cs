/*
 * Creates the two racks of a device, "Central" and "Extension", with 17 and 16 slots, then assigns
 * rack positions 0 and 1. CreateRacksAndSlots names the first central slot "0" and every other
 * slot "?". CreateConcreteRacksAndSlots numbers the slots instead: central "0" then "2" to "17",
 * extension "19" to "34". Both paths add each rack through CreateNewRack, call
 * ReOrderRackPositions afterwards, and return the device's racks as DeviceHelper reports them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.Business.SelectionTool.Specific.IoSystems.Al
{
    public static class Helper
    {
        private const int SlotCountCentralRack = 17;
        private const int SlotCountExtensionRack = 16;
        public const string StandardSlotName = "?";
        private const string ImSlotName = "0";
        private const int FirstCentralRackModuleSlotName = 2;
        private const int FirstExtensionRackModuleSlotNmae = 19;

        /// <summary>
        /// Worked numbering: central i=0 gives "0", i=1 to 16 give "2" to "17", so no slot is named
        /// "1". Extension i=0 to 15 give "19" to "34". The counters are local, so each call starts
        /// again at 2 and 19.
        /// </summary>
        private static void AddConcreteSlots(ISolutionGraph solutionGraph, Rack rack)
        {
            var rackType = rack.RackType;
            var slotCount = GetSlotCount(rackType);
            var slots = new List<Slot>();
            var moduleSlotNumcerCentralRack = FirstCentralRackModuleSlotName;
            var moduleSlotNubmerExtensionRack = FirstExtensionRackModuleSlotNmae;
            for (var i = 0; i < slotCount; i++)
            {
                // The first entry of RackTypes is "Central", so this compares the rack type
                // against the central rack.
                if (i == 0 && rackType == RackTypes.ToList()[0])
                {
                    slots.Add(SolutionFactory.CreateSlot(ImSlotName));
                }
                else if (rackType == RackTypes.ToList()[0])
                {
                    slots.Add(SolutionFactory.CreateSlot(moduleSlotNumcerCentralRack.ToString()));
                    moduleSlotNumcerCentralRack++;
                }
                else
                {
                    slots.Add(SolutionFactory.CreateSlot(moduleSlotNubmerExtensionRack.ToString()));
                    moduleSlotNubmerExtensionRack++;
                }
            }
            RackHelper.AddSlot(solutionGraph, rack, slots.ToArray());
        }

        public static IEnumerable<Rack> CreateConcreteRacksAndSlots(Device device, ISolutionGraph graph)
        {
            return CreateConcreteRacksAndSlots(graph, device);
        }

        private static IEnumerable<Rack> CreateConcreteRacksAndSlots(ISolutionGraph solutionGraph, Device device)
        {
            foreach (var rackType in RackTypes)
            {
                var rack = CreateNewRack(solutionGraph, device, rackType);
                AddConcreteSlots(solutionGraph, rack);
            }
            ReOrderRackPositions(solutionGraph, device);
            return DeviceHelper.GetRacks(solutionGraph, device, false);
        }

        private static Rack CreateNewRack(ISolutionGraph solutionGraph, Device device, string rackType)
        {
            // Both racks get the same rack MLFB and an order quantity of 0, and they copy IsOrder
            // from the device. The call passes 0 for every rack, and ReOrderRackPositions assigns
            // the final positions later.
            var rack = SolutionFactory.CreateRack("ET-200AL-Rack"); // mlfb
            rack.ProposedOrderQuantity = 0;
            rack.IsOrder = device.IsOrder;
            rack.RackType = rackType;
            DeviceHelper.AddRack(solutionGraph, device, rack, 0);
            return rack;
        }

        public static IEnumerable<Rack> CreateRacksAndSlots(Device device, ISolutionGraph graph)
        {
            return CreateRacksAndSlots(graph, RackTypes, device);
        }

        public static IEnumerable<Rack> CreateRacksAndSlots(ISolutionGraph solutionGraph, IEnumerable<string> rackTypes, Device device)
        {
            var rackAdded = false;
            // The loop walks the static RackTypes list, so both racks are always created, each
            // with slot count and naming as in the overview.
            foreach (var rackType in RackTypes)
            {
                var rack = CreateNewRack(solutionGraph, device, rackType);
                var slotCount = GetSlotCount(rackType);
                var slots = new List<Slot>();

                for (var i = 0; i < slotCount; i++)
                {
                    slots.Add(SolutionFactory.CreateSlot(rackType == RackTypes.ToList()[0] && i == 0 ? ImSlotName : StandardSlotName));
                }
                RackHelper.AddSlot(solutionGraph, rack, slots.ToArray());
                rackAdded = true;
            }

            if (rackAdded)
            {
                ReOrderRackPositions(solutionGraph, device);
            }

            return DeviceHelper.GetRacks(solutionGraph, device, false);
        }

        /// <summary>
        /// Only "Central" and "Extension" are known. Any other type throws ArgumentException.
        /// </summary>
        private static int GetSlotCount(string rackType)
        {
            switch (rackType)
            {
                case "Central":
                    return SlotCountCentralRack;
                case "Extension":
                    return SlotCountExtensionRack;
                default:
                    throw new ArgumentException("rackType");
            }
        }
        public static bool IsInterfaceModule(IProductService productService, string mlfb)
        {
            return productService.IsMemberOfArticleGroup(mlfb, "Interfacemodule");
        }

        private static readonly IEnumerable<string> RackTypes = new List<string> { "Central", "Extension" };

        /// <summary>
        /// Quietly does nothing for a null graph or device. Racks of any other type keep their
        /// current position.
        /// </summary>
        private static void ReOrderRackPositions(ISolutionGraph solutionGraph, Device device)
        {
            if (solutionGraph == null)
            {
                return;
            }
            if (null == device)
            {
                return;
            }

            foreach (var rack in DeviceHelper.GetRacks(solutionGraph, device, false))
            {
                switch (rack.RackType)
                {
                    case "Central":
                        RackHelper.SetRackPosition(solutionGraph, rack, 0);
                        break;
                    case "Extension":
                        RackHelper.SetRackPosition(solutionGraph, rack, 1);
                        break;
                }
            }
        }
    }
}
