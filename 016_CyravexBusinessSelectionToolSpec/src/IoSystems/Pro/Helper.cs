/*
 * Creates the rack for this I/O system, with or without slots, and checks articles for the
 * "ImWithCpu" and "PowerSupply" groups. CreateRackAndSlots builds on CreateRack, passes the
 * default quantity to CreateSlotNames and then has the graph create the slots.
 */
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections;
using Cyravex.Units;

namespace Cyravex.Business.SelectionTool.Specific.IoSystems.Pro
{
    public static class Helper
    {
        #region Fields

        public const int DefaultSlotQuantity = 18;

        #endregion

        #region Methods

        public static Rack CreateRack(ISolutionGraph solutionGraph, Device device)
        {
            var rack = solutionGraph.CreateRack(device, "6ES7194-4GA00-0AA0");

            rack.ProposedOrderQuantity = 1;
            rack.Properties.Add("RackLength", "Auto");

            return rack;
        }

        public static Rack CreateRackAndSlots(Device device, ISolutionGraph solutionGraph)
        {
            var rack = CreateRack(solutionGraph, device);
            var slotNames = CreateSlotNames(DefaultSlotQuantity);

            solutionGraph.CreateSlots(rack, slotNames);

            return rack;
        }

        /// <summary>
        ///     Erstellt eine Auflistung der vergebenen Slot-Namen für den Standard-ET200Pro-Rack.
        /// </summary>
        public static IEnumerable<string> CreateSlotNames(int quantity = DefaultSlotQuantity)
        {
            // Only zero yields nothing. A quantity of 18 gives "PS", "00" and "02" to "17", which
            // is 18 names, and "01" is skipped. Any other quantity yields at least "PS" and "00",
            // so 1 and 2 both give two names.
            if(quantity == 0)
                yield break;

            yield return "PS";

            yield return "00";

            for(int i = 2; i < quantity; i++)
                yield return string.Format("{0:d2}", i);
        }

        public static bool IsImWitchCpu(IProductService productService, string mlfb)
        {
            return productService.IsMemberOfArticleGroup(mlfb, "ImWithCpu");
        }

        public static bool IsPowerSupply(IProductService productService, string mlfb)
        {
            return productService.IsMemberOfArticleGroup(mlfb, "PowerSupply");
        }

        #endregion
    }
}
