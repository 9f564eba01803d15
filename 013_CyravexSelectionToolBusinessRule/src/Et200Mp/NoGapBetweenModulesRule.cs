/*
 * Warns when, in a rack of an ET200_MP device, an empty slot is followed by an occupied one. The
 * rule can also close that gap. OnDeviceSelected sorts each rack's slots by position and scans
 * them from the third entry. It reports the empty slot just before the first occupied slot found
 * after a gap, then moves on to the next rack. Correct takes such a violation and re-plugs the
 * module from the slot to the right into an empty slot at or before the reported one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.Et200Mp
{
    /// <summary>
    /// Rule that checks if there is no empty slot between modules
    /// </summary>
    public class NoGapBetweenModulesRule : BaseDeviceRuleEt200Mp, IRuleConstraintViolationCorrection
    {
        public NoGapBetweenModulesRule()
        {
            RuleType = "Warning";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            if (null == device)
            {
                return;
            }

            //Slot 1 cannot be empty. This device is a special case and got its own rule. With this rule we look for empty slots from slot 2 as start.
            const int firstEmptySlotPosition = 2;

            foreach (var rack in deviceGraph.GetRacks(device))
            {
                //search for empty slot

                int vacationCounter = 0;
                // firstEmptySlotPosition is an index into this sorted list, not a
                // SlotPositionInRack value, so the first two entries are never examined.
                var slots = deviceGraph.GetSlots(rack).OrderBy(slot => slot.SlotPositionInRack).ToList();
                Slot precedingSlot = null;
                for (var slotCounter = firstEmptySlotPosition; slotCounter < slots.Count; slotCounter++)
                {
                    // A slot counts as occupied when SlotHelper.GetArticles returns at least one
                    // article for it.
                    int articlesCount = SlotHelper.GetArticles(deviceGraph, slots[slotCounter], false, false).Count();

                    if (articlesCount > 0)
                    {
                        // Example: sorted slots 0–4 with index 2 empty and index 3 occupied give a
                        // violation on slot 2. Because the scan breaks at the first occupied slot
                        // after a gap, precedingSlot and slots[slotCounter - 1] are the same slot.
                        if (vacationCounter > 0)
                        {
                            ConstraintViolations.Add(new RuleConstraintViolation { Parent = device, Object = precedingSlot,Rule = this, InvolvedObjects = new object[] { slots[slotCounter - 1] } });
                            break;
                        }
                    }
                    else
                    {
                        vacationCounter++;
                        precedingSlot = slots[slotCounter];
                    }
                }
            }
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "ET200_MP" == d.DeviceTypeId);
        }

        /// <summary>
        /// Throws when the violation is null or its Object is not a Slot. The rack is taken as the
        /// Source of the slot's edge.
        /// </summary>
        public bool Correct(RuleConstraintViolation violation)
        {
            if (violation == null)
                throw new Exception("violation is null");

            var slot = violation.Object as Slot;
            if (null == slot)
            {
                throw new Exception("object in the violation is not from the type of slot.");
            }

            var graph = this.FactLocator.ResolveGlobal<ISolutionGraph>();

            var rack = ((Edge<INode>)slot).Source as Rack;

            if (null == rack)
            {
                throw new Exception("The rack is null.");
            }

            int startSlotPosition = slot.SlotPositionInRack;
            // Collects the empty slots of the rack at or left of the reported slot, in order of
            // position.
            List<Slot> slots = graph.GetSlots(rack).Where(slo => slo.SlotPositionInRack <= startSlotPosition &&
           null == graph.GetModule(slo)).OrderBy(slo => slo.SlotPositionInRack).ToList();

            Slot rightNeighboor = SlotHelper.GetSuccessorSlot(graph, slot);

            if (null != rightNeighboor && slots.Count > 0)
            {
                var module = graph.GetModule(rightNeighboor);

                // The reported slot is used as target when it is still empty; otherwise the
                // leftmost empty slot is used. Example: slots 2 and 4 empty, reported slot 4 gives
                // target 4.
                Slot targetSlot = slots.FirstOrDefault(slot1 => slot1.SlotPositionInRack == startSlotPosition) 
                    ??
                    slots.First();

                SlotHelper.RePlug(graph, targetSlot, module);
            }




            // Returns true whether or not a module was moved; with no successor slot or no empty
            // slot, nothing is re-plugged.
            return true;
        }


    }
}
