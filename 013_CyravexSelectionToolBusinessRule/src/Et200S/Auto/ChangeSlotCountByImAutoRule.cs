/*
 * Resizes the slot list of an ET200_S rack so that the slots after the interface module match that
 * module's MaxModuleCount article property. For each selected device, OnDeviceSelected finds the
 * rightmost interface module sitting in a slot named "2" or "0" and works out where its range of
 * slots should end. It then queues a five-element object array as a RuleConstraint, but queues
 * nothing when the slots past that end still hold articles. Then reads each queued array back,
 * removes every slot after the chosen slot, appends numerically named slots when the count is
 * positive, replaces the device subgraph, and finally records a RulePassedFact.
 */
using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Business.SelectionTool.Helper;

namespace Cyravex.SelectionTool.Business.Rules.ET200S.Auto
{
    public class ChangeSlotCountByImAutoRule : BaseDeviceAutoRule
    {
        #region Constants

        /// <summary>
        /// Slot names checked in OnDeviceSelected: an interface module counts only if one of its
        /// incoming slots carries one of these two names.
        /// </summary>
        private const string ProfibusImSlotName = "2";
        private const string ProfinetImSlotName = "0";

        #endregion

        #region Constructors and Destructors

        public ChangeSlotCountByImAutoRule()
        {
            RuleType = "Auto";
        }

        #endregion

        #region Public Methods

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }
            return IterateDevices(d => "ET200_S" == d.DeviceTypeId);
        }

        #endregion

        #region Methods

        #region Private

        /// <summary>
        /// Returns the number of slots right to the current slot.
        /// </summary>
        /// <param name="currentSlot">Current Slot</param>
        /// <param name="rack">Rack</param>
        /// <param name="deviceGraph">Device graph</param>
        /// <returns>Returns the slot count.</returns>
        private int CountRightSlots(Slot currentSlot, Rack rack, ISolutionGraph deviceGraph)
        {
            // Only named slots count, and a slot that shares the current slot's name is excluded,
            // so nameless slots further right never add to the result.
            return deviceGraph.GetSlots(rack).Count(slot => slot.SlotPositionInRack > currentSlot.SlotPositionInRack
                                                            && slot.Name != currentSlot.Name && !string.IsNullOrEmpty(slot.Name));
        }

        private void CreateNewSlots(Rack currentRack, ISolutionGraph solutionGraph, int newSlotCount)
        {
            // Non-numeric names count as 0, and a rack without slots yields 0 through
            // DefaultIfEmpty; with names "0" to "4" the next slots become "5", "6" and so on,
            // while a count of zero or less adds nothing.
            int currentSlotName = RackHelper.GetSlots(solutionGraph, currentRack)
                .Select(s => { int n; return int.TryParse(s.Name, out n) ? n : 0; })
                .DefaultIfEmpty(0).Max();
            // New slots are named upward from the highest numeric name already in the rack.
            for (int i = 0; i < newSlotCount; i++)
            {
                currentSlotName++;
                Slot currentSlot = SolutionFactory.CreateSlot(string.Format("{0:d}", currentSlotName));
                RackHelper.AddSlot(solutionGraph, currentRack, currentSlot);
            }
        }

        /// <summary>
        /// Returns true if the slots right to the current slot are empty.
        /// </summary>
        /// <param name="currentSlot">Current Slot</param>
        /// <param name="currentRack">Current Rack</param>
        /// <param name="deviceGraph">Device graph</param>
        /// <returns>Returns true if the slots right to the current slot are empty.</returns>
        private bool IsRightSlotsEmpty(Slot currentSlot, Rack currentRack, ISolutionGraph deviceGraph)
        {
            int slotCount = deviceGraph.GetSlots(currentRack).Count();
            // Shortcut: a slot whose position is one less than the rack's slot count is treated as
            // the last one, so nothing lies to its right.
            if (currentSlot.SlotPositionInRack + 1 == slotCount)
            {
                return true;
            }
            // Otherwise every slot at a greater position must have no articles; when there are no
            // such slots, All returns true.
            return (from slot in deviceGraph.GetSlots(currentRack).Where(slot => slot.SlotPositionInRack > currentSlot.SlotPositionInRack)
                    select SlotHelper.GetArticles(deviceGraph, slot, false, false) into articles
                    select !articles.Any()).All(result => result);
        }

        #endregion

        #region Protected

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            Device device = GetDevice(deviceGraph);
            var currentRack = deviceGraph.GetRacks(device).FirstOrDefault();
            if (null == currentRack)
            {
                return;
            }

            // Of the interface modules plugged into a slot named "2" or "0", the one whose first
            // incoming slot has the highest position wins.
            Module imModule = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Interfacemodule", deviceGraph,ProductService)
                .Where(
                    im =>
                        ModuleHelper.GetSlotsIncomming(deviceGraph, im).Any(
                            s => s.Name == ProfibusImSlotName || s.Name == ProfinetImSlotName))
                .OrderByDescending(im => ModuleHelper.GetSlotsIncomming(deviceGraph, im).First().SlotPositionInRack)
                .FirstOrDefault();

            if (null == imModule)
            {
                return;
            }

            //Get first slot belonging to the im
            Slot imslot = ModuleHelper.GetSlotsIncomming(deviceGraph, imModule).FirstOrDefault();
            if (null == imslot)
            {
                return;
            }

            var firstSlotWithEmptyIm = imslot.SlotPositionInRack;

            // Size of the IM's slot range, read from the article data for the module's Mlfb.
            int imSlotCount = Convert.ToInt32(
                ProductService.GetArticlePropertyValue(imModule.Mlfb, "MaxModuleCount").AsInt());

            // Counts named slots only; this count drives both the fallback slot and the number of
            // slots to add.
            int filledSlotCount = RackHelper.GetSlots(deviceGraph, currentRack).Count(s => !string.IsNullOrEmpty(s.Name));

            int nextSlotAfterIm = firstSlotWithEmptyIm + imSlotCount;
            // Example: an IM at position 0 with MaxModuleCount 4 gives position 4. If no slot
            // exists there, the slot at position filledSlotCount - 1 is used instead; if a slot
            // does exist but anything to its right holds articles, the rule leaves the rack alone.
            Slot nextSlot = RackHelper.GetSlot(deviceGraph, currentRack, nextSlotAfterIm);
            if (null == nextSlot)
            {
                nextSlot = RackHelper.GetSlot(deviceGraph, currentRack, filledSlotCount - 1);
            }
            else if (!IsRightSlotsEmpty(nextSlot, currentRack, deviceGraph))
            {
                return;
            }

            if (CountRightSlots(imslot, currentRack, deviceGraph) != imSlotCount)
            {
                // Then reads this array back by index in the order graph, device, count, slot,
                // rack. Example: MaxModuleCount 4 with 3 named slots gives 4 - 3 + 1 = 2 slots to
                // add, while 10 named slots give -5, so Then only removes.
                WhenResults.Add(new RuleConstraint(new object[]
                {
                    deviceGraph, device, imSlotCount - filledSlotCount + 1, nextSlot, currentRack
                }, this));
            }
        }

        private void RemoveAllRightSlots(Slot currentSlot, Rack currentRack, ISolutionGraph solutionGraph)
        {
            // The list is built before RemoveSlots so that removal does not alter the sequence
            // being read; nameless slots to the right are removed too.
            var slots = RackHelper.GetSlots(solutionGraph, currentRack).OrderBy(slot => slot.SlotPositionInRack).ToList()
                .Where(slot => slot.SlotPositionInRack > currentSlot.SlotPositionInRack).ToList();

            RackHelper.RemoveSlots(solutionGraph, currentRack, slots);
        }

        #endregion

        #endregion

        #region IRule Member

        public override void Then()
        {
            base.Then();

            // Slots are removed from and added to the global solution graph, while the queued
            // device graph is what goes to ReplaceDeviceSubGraph.
            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            foreach (object[] whenResultObjects in GetWhenResultObjects<object[]>())
            {
                // Arrays of any other length, or whose graph, device, slot or rack element has the
                // wrong type, are skipped without error.
                if (whenResultObjects.Length == 5)
                {
                    var deviceGraph = whenResultObjects[0] as ISolutionGraph;
                    var device = whenResultObjects[1] as Device;
                    int newRightSlotCount = Convert.ToInt32(whenResultObjects[2]);
                    var firstEmptySlot = whenResultObjects[3] as Slot;
                    var currentRack = whenResultObjects[4] as Rack;

                    if (null != deviceGraph && null != device && null != firstEmptySlot && null != currentRack)
                    {
                        // Both branches first drop every slot to the right of the stored slot;
                        // only a nonzero count goes on to create new slots.
                        if (newRightSlotCount == 0)
                        {
                            RemoveAllRightSlots(firstEmptySlot, currentRack, solutionGraph);
                        }
                        else
                        {
                            RemoveAllRightSlots(firstEmptySlot, currentRack, solutionGraph);
                            CreateNewSlots(currentRack, solutionGraph, newRightSlotCount);
                        }
                        RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
                    }
                }
            }
            // Inserted after the loop even when no constraint was queued or processed.
            FactLocator.Insert(new RulePassedFact<ChangeSlotCountByImAutoRule>(), this);
        }

        #endregion
    }
}
