/*
 * Creates the rack for this I/O system with its slots, names and renames slots, identifies power
 * supplies and computes the width of everything in the rack. CreateRackAndSlots uses the fixed
 * list from CreateAllSlotNames. CreateSlotNames sizes its list by a quantity and redundancy flags.
 * RenameSlots renumbers slots already in the graph by their rack position. The width calculation
 * reads slots and plugged modules from the graph and widths from the product service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections;
using Cyravex.Units;

namespace Cyravex.Business.SelectionTool.Specific.IoSystems.M
{
    public static class Helper
    {
        #region Fields

        public const int DefaultSlotQuantity = 12;
        /// <summary>
        /// Last number from CreateAllSlotNames, so the full rack gets "PS", "2" and "4" to "15",
        /// which is 14 slots.
        /// </summary>
        private const int HighestSlotName = 15;

        /// <summary>
        /// 80 mm. It is added for each bus module without a parent module, and half of it is added
        /// for a bus module listed twice.
        /// </summary>
        private static readonly ValueWithUnit ActivBusArticleWidth = ValueWithUnit.Create(80.0/1000, Unit.Meter);

        #endregion

        #region Methods

        [Obsolete(
             "CalculationService.CalculateValueWithUnit(LimitsConstants.LimitsDeviceDimensionModulesWidth, device, solutionGraph) verwenden.")]
        public static ValueWithUnit CalculateArticlesInRackWidth(ISolutionGraph solutionGraph, Rack rack,
                                                                 IProductService productService)
        {
            // Not deduplicated, so an article returned for two slots appears twice here; the count
            // below relies on this.
            var articlesInRack =
                RackHelper.GetSlots(solutionGraph, rack).SelectMany(slot => SlotHelper.GetArticles(solutionGraph, slot)).ToList();

            var pluggedModules = RackHelper.GetPluggedModules(solutionGraph, rack);

            var activebackplaneBusArticles =
                articlesInRack.Where(article => productService.IsMemberOfArticleGroup(article.Mlfb, "BusModule"))
                              .ToList();

            // Die Breite dieser Module wird noch nicht in die Mlfb-Properties aufgenommen,
            // daher können Sie erst hier manuell mit einbezogen werden.
            ValueWithUnit width = ValueWithUnit.Create(0, Unit.Meter);

            foreach(var activeBackplaneBusArticle in activebackplaneBusArticles.Distinct())
            {
                var parent = solutionGraph.GetParent<Module>(activeBackplaneBusArticle);

                if(null == parent)
                {
                    width += ActivBusArticleWidth;
                    continue;
                }

                // A bus module with a parent module counts only when it appears exactly twice. It
                // then adds 40 mm once, because the loop runs over distinct articles. Any other
                // count adds nothing.
                if(activebackplaneBusArticles.Count(article => activeBackplaneBusArticle == article) == 2)
                    width += (ActivBusArticleWidth/ValueWithUnit.Create(2, Unit.Number));
            }

            // DefaultIfEmpty supplies a null meter value when no modules are plugged, so Sum still
            // has an element. The total is converted to meters before it is added.
            var articlesWidth = pluggedModules.Select(module => productService.GetArticlePropertyValue(module.Mlfb, "Width"))
                                              .DefaultIfEmpty(ValueWithUnit.CreateNull(Unit.Meter))
                                              .ToList()
                                              .Sum();
            width += articlesWidth.AsUnit(Unit.Meter);

            return width;
        }

        private static IEnumerable<string> CreateAllSlotNames()
        {
            yield return "PS";
            yield return "2";

            for(int i = 4; i <= HighestSlotName; i++)
                yield return i.ToString();
        }

        public static Rack CreateRackAndSlots(Device device, ISolutionGraph graph)
        {
            var rack = graph.CreateRack(device, "6ES7390-1AB60-0AA0");

            rack.Properties.Add("RackLength", "Auto");

            var slotNames = CreateAllSlotNames();

            graph.CreateSlots(rack, slotNames);

            return rack;
        }

        /// <summary>
        /// Unlike CreateAllSlotNames, quantity counts every yielded name, repeats included. The
        /// default of 12 with no redundancy gives "PS", "2" and "4" to "13". With a redundant power
        /// supply the run ends at "12". Any non-zero quantity yields at least "PS" and "2".
        /// </summary>
        public static IEnumerable<string> CreateSlotNames(bool redundantInterfacemodule = false,
                                                          bool redundantPowerSupply = false,
                                                          int quantity = DefaultSlotQuantity)
        {
            if(quantity == 0)
                yield break;

            int nextSlot = 0;
            int slotsAdded = 0;

            yield return "PS";

            nextSlot++;
            slotsAdded++;

            if(redundantPowerSupply)
            {
                yield return "PS";

                slotsAdded++;
            }

            yield return "2";

            slotsAdded++;
            nextSlot++;
            // nextSlot goes from 1 to 4, so numbered names start at "4" and "3" is never produced.
            nextSlot++;
            nextSlot++;

            if(redundantInterfacemodule)
            {
                yield return "2";

                slotsAdded++;
            }

            for(int i = slotsAdded; i < quantity; i++)
            {
                yield return string.Format("{0:d}", nextSlot);

                nextSlot++;
            }
        }

        /// <summary>
        /// Ist der Artikel ein Powermodul
        /// </summary>
        public static bool IsPowerSupply(IProductService productService, string mlfb)
        {
            return productService.IsMemberOfArticleGroup(mlfb, "PowerSupply");
        }

        public static void RenameSlots(string interfaceType, Rack rack, ISolutionGraph deviceGraph)
        {
            var slots = RackHelper.GetSlots(deviceGraph, rack).OrderBy(sl => sl.SlotPositionInRack);

            int welcheSlotNrBelegt = 1;

            // als erses werden die höheren Slot Nr belegt für den Profibus
            if(interfaceType == "Profibus")
            {
                welcheSlotNrBelegt = 4;
            }

            foreach(var slot in slots)
            {
                // Positions 0 and 1 keep their names. For slots at positions 0 to 3, positions 2
                // and 3 become "1" and "2", or "4" and "5" for "Profibus".
                if(slot.SlotPositionInRack >= 2)
                {
                    slot.Name = string.Format("{0:d}", welcheSlotNrBelegt);
                    welcheSlotNrBelegt++;
                }
            }
        }

        #endregion
    }
}
