/*
 * Auto rule that resizes a device's rack so the slots to the right of its interface module match
 * that module's MaxModuleCount article property. When() keeps only devices whose DeviceTypeId
 * matches. OnDeviceSelected measures the first rack and, when the count differs, records a
 * five-element object array as a when result: device graph, device, slot delta, anchor slot and
 * rack. Then() unpacks each array, deletes every slot to the right of the anchor and appends the
 * requested number of new slots in the global solution graph. It then replaces the device subgraph
 * and inserts its passed fact.
 */
#region

using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using static Cyravex.Business.SelectionTool.Model.ArticleProperties.Values;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Cyravex.Rule.Attributes;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

#endregion

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP.Auto
{
    [RuleEntry(Scope = RuleScope.Local, OrderInScope = 30)]
    public class ChangeSlotCountAutoRule : BaseDeviceAutoRule
    {
        public ChangeSlotCountAutoRule()
        {
            RuleType = "Auto";
        }

        /// <summary>
        /// Counts the slots to the right of currentSlot, skipping slots with a null or empty name
        /// and any slot that shares currentSlot's name. In OnDeviceSelected this is the number of
        /// named slots that follow the interface module.
        /// </summary>
        private int CountRightSlots(Slot currentSlot, Rack rack, ISolutionGraph deviceGraph)
        {
            return
                deviceGraph.GetSlots(rack)
                    .Count(
                        slot =>
                            slot.SlotPositionInRack > currentSlot.SlotPositionInRack && slot.Name != currentSlot.Name &&
                            !string.IsNullOrEmpty(slot.Name));
        }

        /// <summary>
        /// Appends newSlotCount slots at consecutive positions after the anchor slot, each named by
        /// its position as a decimal string. For example, an anchor at position 4 with a count of 3
        /// adds slots named 5, 6 and 7. A count of zero or less adds nothing.
        /// </summary>
        private void CreateNewSlots(Slot slot, Rack currentRack, ISolutionGraph solutionGraph, int newSlotCount)
        {
            var newSlotPos = slot.SlotPositionInRack;
            for (var i = 0; i < newSlotCount; ++i)
            {
                ++newSlotPos;
                var newSlot = SolutionFactory.CreateSlot(String.Format("{0:d}", newSlotPos));
                solutionGraph.AddSlot(currentRack, newSlot);
            }
        }

        /// <summary>
        /// Returns true at once when position + 1 equals the rack's slot count; for example, with
        /// 34 slots, position 33 takes this path. Otherwise it returns true only if no slot to the
        /// right holds an article, which includes the case of no slots to the right at all.
        /// </summary>
        private bool IsRightSlotsEmpty(Slot currentSlot, Rack currentRack, ISolutionGraph deviceGraph)
        {
            var slotCount = deviceGraph.GetSlots(currentRack).Count();
            if (currentSlot.SlotPositionInRack + 1 == slotCount)
            {
                return true;
            }
            return
                deviceGraph.GetSlots(currentRack)
                    .Where(slot => slot.SlotPositionInRack > currentSlot.SlotPositionInRack)
                    .Select(slot => deviceGraph.GetArticles(slot, false, false))
                    .All(articles => !articles.Any());
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            // Only the first rack is inspected, and a device without racks is left unchanged.
            var rack = deviceGraph.GetRacks(device).FirstOrDefault();
            if (null == rack)
            {
                return;
            }

            // The first plugged module in the Interfacemodule article group anchors the count.
            // Without it, or without the slot that holds it, the device is skipped.
            var interfacemodule = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Interfacemodule", deviceGraph, ProductService)
                .FirstOrDefault();
            if (null == interfacemodule)
            {
                return;
            }
            var slotModule = deviceGraph.GetSlotsIncomming(interfacemodule).FirstOrDefault();
            if (null == slotModule)
            {
                return;
            }
            var iMSlotPos = slotModule.SlotPositionInRack;
            var iMFullSlotCount = ProductService.GetArticlePropertyValue(interfacemodule.Mlfb, "MaxModuleCount").AsInt();
            // Only named slots are counted, so unnamed slots do not change the delta.
            var cptSlotCount = RackHelper.GetSlots(deviceGraph, rack).Count(s => !string.IsNullOrEmpty(s.Name));
            // This is the position of the last slot the module may reach. For example, an
            // interface module at 0 with MaxModuleCount 32 gives 32.
            var cptSlotPos = iMSlotPos + iMFullSlotCount;
            var newSlotToInsert = deviceGraph.GetSlot(rack, cptSlotPos);
            // If no slot exists at that position yet, the anchor falls back to the slot at
            // cptSlotCount - 1. If the slot exists but articles sit to its right, the rack is left
            // as is, so no plugged article is deleted.
            if (null == newSlotToInsert)
            {
                newSlotToInsert = deviceGraph.GetSlot(rack, cptSlotCount - 1);
            }
            else if (!IsRightSlotsEmpty(newSlotToInsert, rack, deviceGraph))
            {
                return;
            }
            // The recorded delta is iMFullSlotCount - cptSlotCount + 1. For example, 32 allowed
            // and 12 named slots gives 21, appended after the anchor at 11 up to position 32. With
            // 40 named slots the delta is -7, so Then only trims.
            if (CountRightSlots(slotModule, rack, deviceGraph) != iMFullSlotCount)
            {
                WhenResults.Add(new RuleConstraint(new object[]
                {
                    deviceGraph,
                    device,
                    iMFullSlotCount - cptSlotCount + 1,
                    newSlotToInsert,
                    rack
                }, this));
            }
        }

        /// <summary>
        /// Removes every slot whose position is greater than currentSlot's, while currentSlot
        /// itself stays.
        /// </summary>
        private void RemoveAllRightSlots(Slot currentSlot, Rack currentRack, ISolutionGraph solutionGraph)
        {
            var slotsToDelete =
                RackHelper.GetSlots(solutionGraph, currentRack)
                    .OrderBy(slot => slot.SlotPositionInRack)
                    .ToList()
                    .Where(slot => slot.SlotPositionInRack > currentSlot.SlotPositionInRack)
                    .ToList();
            solutionGraph.RemoveSlots(currentRack, slotsToDelete);
        }

        public override void Then()
        {
            base.Then();
            // Edits go to the global solution graph, and the recorded device graph is only used to
            // replace the device subgraph afterwards.
            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            foreach (var result in GetWhenResultObjects<object[]>())
            {
                // Entries that are not in the five-element shape recorded by OnDeviceSelected, or
                // that have a null part, are skipped.
                if (result.Length != 5)
                {
                    continue;
                }
                var deviceGraph = result[0] as ISolutionGraph;
                var device = result[1] as Device;
                var newSlotCount = Convert.ToInt32(result[2]);
                var slot = result[3] as Slot;
                var currentRack = result[4] as Rack;
                if(deviceGraph == null || device == null || slot == null || currentRack == null){
                    continue;
                }
                
                //DELETE ALL RIGHT SLOTS
                if (newSlotCount == 0)
                {
                    RemoveAllRightSlots(slot, currentRack, solutionGraph);
                }
                else
                {
                    RemoveAllRightSlots(slot, currentRack, solutionGraph);
                    CreateNewSlots(slot, currentRack, solutionGraph, newSlotCount);
                }
                RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
            }
            // The passed fact is inserted even when no entry was handled.
            FactLocator.Insert(new RulePassedFact<ChangeSlotCountAutoRule>(), this);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }
            return IterateDevices(d => "ET200_SP" == d.DeviceTypeId);
        }
    }
}
