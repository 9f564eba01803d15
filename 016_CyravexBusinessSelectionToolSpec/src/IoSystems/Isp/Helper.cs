/*
 * Builds the rack for this I/O system in a solution graph, derives its slot names and checks
 * articles for two article groups through the product service. CreateRack creates the rack with a
 * fixed article number and sets its length to automatic. It then has the graph create one slot per
 * name from CreateSlotNames with default arguments, which gives 34 slots.
 */
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.Business.SelectionTool.Specific.IoSystems.Isp
{
    public static class Helper
    {
        #region Fields

        public const int DefaultSlotQuantity = 36;

        #endregion

        #region Methods

        public static Rack CreateRack(Device device, ISolutionGraph solutionGraph)
        {
            var rack = solutionGraph.CreateRack(device, "6ES7390-1AE80-0AA0");

            rack.Properties.Add("RackLength", "Auto");

            var slotNames = CreateSlotNames();

            solutionGraph.CreateSlots(rack, slotNames);

            return rack;
        }

        /// <summary>
        /// Names are two digits wide. The default of 36 with no redundancy gives "00", "02", then
        /// "04" to "35", which is 34 names. A redundant power supply repeats "00", and a redundant
        /// interface module repeats "02". A quantity of 1 yields only the "00" entries.
        /// </summary>
        public static IEnumerable<string> CreateSlotNames(bool redundantInterfacemodule = false,
                                                          bool redundantPowerSupply = false,
                                                          int quantity = DefaultSlotQuantity)
        {
            if(quantity == 0)
                yield break;

            int nextSlot = 0;

            yield return string.Format("{0:d2}", 0);

            nextSlot++;

            if(redundantPowerSupply)
            {
                yield return string.Format("{0:d2}", 0);

                nextSlot++;
            }

            if(1 == quantity)
                yield break;

            yield return string.Format("{0:d2}", 2);

            nextSlot++;

            if(redundantInterfacemodule)
                yield return string.Format("{0:d2}", 2);

            // Forces the numbered run to start at 4 whatever came before, so "01" and "03" never
            // appear and quantities 2 to 4 add nothing after "02".
            nextSlot = 4;

            for(int i = nextSlot; i < quantity; i++)
                yield return string.Format("{0:d2}", i);
        }

        public static bool IsInterfaceModule(IProductService productService, string mlfb)
        {
            return productService.IsMemberOfArticleGroup(mlfb, "Interfacemodule");
        }

        public static bool IsPowerSupply(IProductService productService, string mlfb)
        {
            return productService.IsMemberOfArticleGroup(mlfb, "PowerSupply");
        }

        #endregion
    }
}
