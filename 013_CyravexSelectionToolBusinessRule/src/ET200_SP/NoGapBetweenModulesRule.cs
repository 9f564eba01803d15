/*
 * Detects and repairs a gap of empty slots between plugged modules in ET200_SP racks.
 * OnDeviceSelected scans each rack's slots in position order and reports at most one gap per rack,
 * naming the empty slot just before the next occupied one. Correct takes that slot, collects the
 * empty slots at or before it, and moves the module from the following slot into the lowest of
 * them.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using System;
using System.Linq;
using Cyravex.Business.Rules;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    public class NoGapBetweenModulesRule : BaseDeviceRuleEt200Sp, IRuleConstraintViolationCorrection
    {
        // ##################################################
        // ################## Construcotrs ##################
        // ##################################################
        public NoGapBetweenModulesRule()
        {
            RuleType = RuleTypes.Warning;
        }

        public bool Correct( RuleConstraintViolation violation)
        {
            if (null == violation) throw new Exception("violation is null");

            var slot = violation.Object as Slot;
            if (null == slot) throw new Exception("object in the violation is not from the type of slot.");

            var solGraph = FactLocator.ResolveGlobal<ISolutionGraph>();

            var rack = slot.Source as Rack;
            if (null == rack) throw new Exception("The rack is null.");


            var startSlotPosition = slot.SlotPositionInRack;

            // compute a list of empty slots between start slot (bound of the violation) and the slot with the IM
            var emptySlotsBetweenImAndStartSlot = solGraph.GetSlots(rack)
                .Where(slo => slo.SlotPositionInRack <= startSlotPosition && null == solGraph.GetModule(slo))
                .OrderBy(slo=>slo.SlotPositionInRack).ToList();

            // The successive slot of the start slot, that is in the violation, will be the first module to plug to the interface
            var successitveSlot = SlotHelper.GetSuccessorSlot(solGraph, slot);

            // relocation of the modules
            if (null != successitveSlot && emptySlotsBetweenImAndStartSlot.Count > 0)
            {
                // In the example below, the module at position 4 moves into the lowest empty slot
                // at or below position 3. That is position 2 unless a lower slot, position 0
                // included, is also empty. One module moves per correction.
                var module = solGraph.GetModule(successitveSlot);
                SlotHelper.RePlug(solGraph, emptySlotsBetweenImAndStartSlot.First(),  module);
            }

            // Returns true even when nothing was moved.
            return true;
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            foreach (var rack in deviceGraph.GetRacks(device))
            {
                int counter = 0;
                // Example: positions 0 to 4 holding module, module, empty, empty, module reach
                // position 4 with counter 2. The violation names the slot at position 3, and the
                // scan of this rack stops.
                var sortedSlots = deviceGraph.GetSlots(rack).OrderBy(s => s.SlotPositionInRack).ToList();
                Slot firstEmptySlot = null;

                // The loop starts at index 1, so the lowest-positioned slot is never examined.
                for (int i = 1; i < sortedSlots.Count; i++)
                {
                    var articlesCounted = deviceGraph.GetArticles(sortedSlots[i], false, false).Count();
                    if (articlesCounted > 0)
                    {
                        if (counter > 0)
                        {
                            // firstEmptySlot is overwritten on every empty slot, and a gap is
                            // reported at the first occupied slot after one. So it and
                            // sortedSlots[i - 1] are the same slot, the last empty one.
                            ConstraintViolations.Add(new RuleConstraintViolation
                            {
                                Parent = device,
                                Object = firstEmptySlot,
                                Rule = this,
                                InvolvedObjects = new object[] { sortedSlots[i - 1] }
                            });
                            break;
                        }
                    }
                    else
                    {
                        counter++;
                        firstEmptySlot = sortedSlots[i];
                    }
                }
            }
        }

        public override bool When()
        {
            if (!base.When()) return false;
            return IterateDevices(d => "ET200_SP" == d.DeviceTypeId);
        }
    }
}
