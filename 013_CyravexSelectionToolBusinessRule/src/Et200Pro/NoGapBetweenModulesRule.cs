/*
 * Warning rule for ET200_PRO stations that flags an empty slot followed by an occupied one, and
 * that can close such a gap. OnDeviceSelected scans each rack's slots in position order and
 * records the last empty slot seen before the first occupied slot that follows it. Correct
 * receives that violation, looks for the lowest empty slot at or before the flagged position and
 * re-plugs the module from the flagged slot's successor into it.
 */
using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Calculation.IoSystems;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.Et200Pro
{
    public class NoGapBetweenModulesRule : BaseDeviceRuleEt200Pro, IRuleConstraintViolationCorrection
    {
        public NoGapBetweenModulesRule()
        {
            RuleType = "Warning";
        }

        /// <summary>
        /// Worked example: positions 1 (occupied), 2 empty, 3 empty, 4 occupied; the violation
        /// points at 3, the empty slots at or before 3 are 2 and 3, and the module from the
        /// successor of 3 is moved to 2. Returns true whether or not a module was moved.
        /// </summary>
        public bool Correct(RuleConstraintViolation violation)
        {
            if (null == violation)
            {
                throw new Exception("violation is null");
            }
            var slotObject = violation.Object as Slot;
            if (null == slotObject)
            {
                throw new Exception("object in the violation is not from the type of slot.");
            }

            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();

            var rackObject = slotObject.Source as Rack;
            // The violated slot must belong to a rack; any other slot source is treated as an
            // error rather than skipped.
            if (null == rackObject) // rack is null
            {
                throw new Exception("The rack is null.");
            }
            var startSlotPosition = slotObject.SlotPositionInRack;
            var sourceEmptySlots =
                solutionGraph.GetSlots(rackObject)
                    .Where(
                        slo =>
                            slo.SlotPositionInRack <= startSlotPosition && solutionGraph.GetModule(slo) == null)
                    .OrderBy(slo => slo.SlotPositionInRack).ToList();
            var otherSlotInRack = SlotHelper.GetSuccessorSlot(solutionGraph, slotObject);
            // With no successor slot, or no empty slot at or before the flagged position, nothing
            // is moved.
            if (otherSlotInRack == null || sourceEmptySlots.Count <= 0)
            {
                return true;
            }
            var sourceModule = solutionGraph.GetModule(otherSlotInRack);
            SlotHelper.RePlug(solutionGraph, sourceEmptySlots.First(), sourceModule);
            return true;
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            if (null == device)
            {
                return;
            }
            foreach (var rack in deviceGraph.GetRacks(device))
            {
                var emptySlotsBeforePluggedModule = 0;
                var slots = RackHelper.GetSlots(deviceGraph, rack).OrderBy(slot => slot.SlotPositionInRack).ToList();
                Slot lastEmptySlot = null;

                // The scan starts at index 1, so the first slot in position order is never counted
                // as empty or occupied.
                for (var index = 1; index < slots.Count; index++)
                {
                    var articlesInSlot = SlotHelper.GetArticles(deviceGraph, slots[index], false, false).Count();
                    if (articlesInSlot > 0 && emptySlotsBeforePluggedModule > 0)
                    {
                        // The break leaves only this rack's slot loop, and the scan continues with
                        // the next rack.
                        ConstraintViolations.Add(new RuleConstraintViolation { Parent = device, Object = lastEmptySlot, Rule = this });

                        // only one violation per et200pro station should be created.
                        break;
                    }
                    if (articlesInSlot == 0)
                    {
                        emptySlotsBeforePluggedModule++;
                        lastEmptySlot = slots[index];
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
            return IterateDevices(d => "ET200_PRO" == d.DeviceTypeId);
        }
    }
}
