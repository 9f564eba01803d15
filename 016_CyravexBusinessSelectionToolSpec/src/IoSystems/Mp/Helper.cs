/*
 * Creates the rack for this I/O system with its slots, yields matching slot names and checks
 * articles against basic interface module groups through the product service. The slot list built
 * in CreateRackEt200Mp equals the default result of CreateSlotNames. Both lists start with
 * PowerModuleSlotName.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.Business.SelectionTool.Specific.IoSystems.Mp
{
    public static class Helper
    {
        #region Fields

        public const int DefaultSlotQuantity = 33;

        /// <summary>
        /// Shared by both slot lists, so the power module slot has the same name in each.
        /// </summary>
        private const string PowerModuleSlotName = "100";

        #endregion

        #region Methods

        public static Rack CreateRackEt200Mp(Device device, ISolutionGraph solutionGraph)
        {
            var rack = solutionGraph.CreateRack(device, "6ES7590-1AE80-0AA0");

            rack.Properties.Add("RackLength", "Auto");

            // The power module slot "100" comes first, followed by "0" to "31", i.e. 33 slots,
            // as CreateSlotNames gives them.
            var slotNames = new List<string> { PowerModuleSlotName };

            for(int i = 0; i < DefaultSlotQuantity - 1; i++)
                slotNames.Add(string.Format("{0:d}", i));

            solutionGraph.CreateSlots(rack, slotNames);

            return rack;
        }

        /// <summary>
        /// Quantity includes the power module slot. A quantity of 33 gives "100" and "0" to "31". A
        /// quantity of 1, or any negative quantity, gives only "100".
        /// </summary>
        public static IEnumerable<string> CreateSlotNames(int quantity = DefaultSlotQuantity)
        {
            if(quantity == 0)
                yield break;

            yield return PowerModuleSlotName;

            int realQuantity = quantity - 1;

            for(int i = 0; i < realQuantity; i++)
                yield return string.Format("{0:d}", i);
        }

        public static bool HasBasicInterfaceModule(IProductService productService, ISolutionGraph solutionGraph,
                                                   Device device)
        {
            // True when any module plugged into the device's racks belongs to the "ImBasic" group.
            return
                SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "ImBasic", solutionGraph, productService).Any();
        }

        public static bool IsArticleNotSupportedByBasicIm(IProductService productService, Article article)
        {
            return productService.IsMemberOfArticleGroup(article.Mlfb, "NotForBasicInterfaceModule");
        }

        public static bool IsBasicInterfaceModule(IProductService productService, string mlfb)
        {
            // Both null and empty article numbers are rejected with ArgumentNullException before
            // the lookup.
            if (string.IsNullOrEmpty(mlfb))
                throw new ArgumentNullException("mlfb");

            return productService.IsMemberOfArticleGroup(mlfb, "ImBasic");
        }

        #endregion
    }
}
