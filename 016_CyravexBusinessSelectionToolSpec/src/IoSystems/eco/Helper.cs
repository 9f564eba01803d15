/*
 * Creates the single-slot racks for this I/O system and names their slots. One variant uses the
 * eco rack article, and the other uses a fixed article number. Each CreateRackAndSlots method
 * creates its rack with a proposed order quantity of 0. It then has the graph create the default
 * single slot, named "0".
 */
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Units;
using ISolutionGraph = Cyravex.Business.SelectionTool.Model.ISolutionGraph;

namespace Cyravex.Business.SelectionTool.Specific.IoSystems.eco
{
    public static class Helper
    {
        public const int DefaultSlotQuantity = 1;

        #region Methods

        public static Rack CreateRackAndSlotsForEco(Device device, ISolutionGraph solutionGraph)
        {
            var rack = CreateRackEco(solutionGraph, device);
            var slotNames = CreateSlotNames();

            solutionGraph.CreateSlots(rack, slotNames);

            return rack;
        }

        public static Rack CreateRackAndSlotsForEcoPn(Device device, ISolutionGraph solutionGraph)
        {
            var rack = CreateRackEcoPn(solutionGraph, device);
            var slotNames = CreateSlotNames();

            solutionGraph.CreateSlots(rack, slotNames);

            return rack;
        }

        public static Rack CreateRackEco(ISolutionGraph solutionGraph, Device device)
        {
            var rack = solutionGraph.CreateRack(device, "ET-200eco-Rack");

            rack.ProposedOrderQuantity = 0;

            return rack;
        }

        /// <summary>
        /// erstellt Rack mit der Artikelnummer "6ES7194-6GA00-0AA0"
        /// </summary>
        public static Rack CreateRackEcoPn(ISolutionGraph solutionGraph, Device device)
        {
            var rack = solutionGraph.CreateRack(device, "6ES7194-6GA00-0AA0");

            rack.ProposedOrderQuantity = 0;

            return rack;
        }

        /// <summary>
        /// Names run from "0" to quantity minus 1 without padding. A quantity of zero or less
        /// yields no names.
        /// </summary>
        public static IEnumerable<string> CreateSlotNames(int quantity = DefaultSlotQuantity)
        {
            for(int i = 0; i < quantity; i++)
                yield return string.Format("{0:d}", i);
        }

        #endregion
    }
}
