/*
 * Resizes the rack of an ET200_MP device to fit its plugged interface module. OnDeviceSelected
 * takes the first rack and the first interface module, derives the target slot count from the
 * module's MaxModuleCountPerRack property and finds the slot that should end the rack. If slots to
 * that slot's right still carry articles, nothing changes. Otherwise the slots right of it are
 * removed and new numbered slots are appended in the global solution graph, and then the device
 * subgraph is replaced. Then records a passed fact for the rule.
 */
using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.Et200Mp.Auto
{
    public class ChangeSlotCountByImAutoRule : BaseDeviceAutoRule
    {
        #region Ctor

        public ChangeSlotCountByImAutoRule()
        {
            RuleType = "Auto";
        }

        #endregion

        #region Methods

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();

            var device = GetDevice(deviceGraph);

            var rack = deviceGraph.GetRacks(device).FirstOrDefault();

            if (null == rack)
            {
                return;
            }

            var im = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Interfacemodule", deviceGraph, ProductService).FirstOrDefault();

            if (null == im)
            {
                return;
            }

            // The last slot the module is plugged into is the starting point; if there is no such
            // slot, nothing is done.
            var currentSlot = ModuleHelper.GetSlotsIncomming(deviceGraph, im).LastOrDefault();

            if (null == currentSlot)
            {
                return;
            }

            var currentSlotPosition = currentSlot.SlotPositionInRack;

            var newSlotCount = ProductService.GetArticlePropertyValue(im.Mlfb, "MaxModuleCountPerRack").AsInt() + 2; // One for the IM, one for Slot0

            var currentSlotCount = deviceGraph.GetSlots(rack).Count();

            // Example: MaxModuleCountPerRack 30 gives newSlotCount 32; with the IM in position 2,
            // newSlotPosition = 2 + 32 - 2 = 32.
            var newSlotPosition = currentSlotPosition + newSlotCount - 2; // new Slotposition -2 because of IM and Slot0

            var newSlot = deviceGraph.GetSlot(rack, newSlotPosition);

            // If the rack has no slot at that position, the highest existing slot ends the rack
            // instead, and the emptiness check is skipped.
            if (null == newSlot)
            {
                var maxSlot = deviceGraph.GetSlots(rack).OrderByDescending(sl => sl.SlotPositionInRack).FirstOrDefault();

                newSlot = deviceGraph.GetSlot(rack, maxSlot.SlotPositionInRack);
            }
            else
            {
                if (!IsRightSlotsEmpty(newSlot, rack, deviceGraph))
                {
                    return;
                }
            }

            // Only named slots right of the IM slot are counted; if that count already equals
            // newSlotCount, the rack is left as it is.
            if (CountRightSlots(currentSlot, rack, deviceGraph) != newSlotCount)
            {
                RemoveAllRightSlots(newSlot, rack, solutionGraph);
                // The number of slots to add is the target minus the slot count read before
                // removal, e.g. 32 - 10 = 22.
                CreateNewSlots(newSlot, rack, solutionGraph, newSlotCount - currentSlotCount);
                RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
            }
        }

        private bool IsRightSlotsEmpty(Slot currentSlot, Rack currentRack, ISolutionGraph deviceGraph)
        {
            var slotCount = deviceGraph.GetSlots(currentRack).Count();

            // If the slot's position plus one equals the rack's slot count, the slot is treated as
            // the last one and true is returned without checking articles.
            if (currentSlot.SlotPositionInRack + 1 == slotCount)
            {
                return true;
            }

            var rightSlots = deviceGraph.GetSlots(currentRack).Where(slot => slot.SlotPositionInRack > currentSlot.SlotPositionInRack);

            return rightSlots.Select(slot => SlotHelper.GetArticles(deviceGraph, slot)).All(articles => !articles.Any());
        }

        public override void Then()
        {
            base.Then();

            FactLocator.Insert(new RulePassedFact<ChangeSlotCountByImAutoRule>(), this);
        }

        private int CountRightSlots(Slot currentSlot, Rack rack, ISolutionGraph deviceGraph)
        {
            return deviceGraph.GetSlots(rack).Count(
                slot => slot.SlotPositionInRack > currentSlot.SlotPositionInRack && slot.Name != currentSlot.Name && !String.IsNullOrEmpty(slot.Name));
        }

        private void CreateNewSlots(Slot currentSlot, Rack currentRack, ISolutionGraph solutionGraph, int newSlotCount)
        {
            var currentSlotAppliedPosition = currentSlot.SlotPositionInRack;

            for (var i = 0; i < newSlotCount; i++)
            {
                try
                {
                    // New names continue the end slot's numeric name, e.g. "9" gives "10", "11",
                    // and so on. If the name is not a number, the error is logged and the last
                    // applied value is reused, starting with the slot's rack position.
                    currentSlotAppliedPosition = (Convert.ToInt32(currentSlot.Name) + i) + 1;
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, "currentSlot.Name Could not be Converted To Int32");
                }

                var slot = SolutionFactory.CreateSlot(string.Format("{0:d}", currentSlotAppliedPosition));

                RackHelper.AddSlot(solutionGraph, currentRack, slot);
            }
        }

        private void RemoveAllRightSlots(Slot currentSlot, Rack currentRack, ISolutionGraph solutionGraph)
        {
            // Only slots strictly right of the given slot are removed; the slot itself stays.
            var slots = solutionGraph.GetSlots(currentRack).OrderBy(slot => slot.SlotPositionInRack).ToList()
                .Where(slot => slot.SlotPositionInRack > currentSlot.SlotPositionInRack).ToList();

            RackHelper.RemoveSlots(solutionGraph, currentRack, slots);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "ET200_MP" == d.DeviceTypeId);
        }

        #endregion
    }
}
