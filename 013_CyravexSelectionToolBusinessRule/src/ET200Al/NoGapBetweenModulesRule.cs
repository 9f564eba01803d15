/*
 * Finds gaps in the racks of an ET200_AL device and can close them. OnDeviceSelected walks each
 * rack's slots by position. It warns at the first occupied slot that comes after an empty one, and
 * it records the last empty slot before that slot as the violation object. Correct, through
 * IRuleConstraintViolationCorrection, takes such a violation and replugs the module from the slot
 * after the reported one into an empty slot. The graph it works on is resolved globally through
 * FactLocator, not passed in.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200Al
{
    public class NoGapBetweenModulesRule : BaseDeviceRuleEt200Al, IRuleConstraintViolationCorrection
    {
        public NoGapBetweenModulesRule()
        {
            RuleType = "Warning";
        }

        /// <summary>
        /// Throws System.Exception when the violation is null, when its Object is not a Slot, or
        /// when the slot's Source is not a Rack. Otherwise it always returns true, whether or not a
        /// module was moved.
        /// </summary>
        public bool Correct(RuleConstraintViolation violation)
        {
            if (violation == null)
            {
                throw new System.Exception("violation is null");
            }

            var emptySlot = violation.Object as Slot;

            if (null == emptySlot)
            {
                throw new System.Exception("object in the violation is not from the type of slot.");
            }

            var graph = FactLocator.ResolveGlobal<ISolutionGraph>();

            var rack = emptySlot.Source as Rack;
            if (rack == null)
            {
                throw new System.Exception("The rack is null.");
            }

            var startSlotPosition = emptySlot.SlotPositionInRack;
            // These are the empty slots at or before the reported position, in ascending order.
            // The reported slot itself is included if it is still empty.
            var emptySlotsBeforeViolation = graph.GetSlots(rack).Where(slo => slo.SlotPositionInRack <= startSlotPosition && graph.GetModule(slo) == null).OrderBy(slo => slo.SlotPositionInRack).ToList();

            var nextSlot = graph.GetSuccessorSlot(emptySlot);
            if (nextSlot != null && emptySlotsBeforeViolation.Count > 0)
            {
                var module = graph.GetModule(nextSlot);

                // The reported slot is preferred, and the lowest empty slot is the fallback. For
                // example, with slots 1 and 2 empty, slot 2 reported and a module in slot 3, the
                // module moves from 3 into 2. The gap at 1 is not closed by this call.
                var slotToMoveTo = emptySlotsBeforeViolation.FirstOrDefault(slot => slot.SlotPositionInRack == startSlotPosition);
                graph.RePlug(slotToMoveTo ?? emptySlotsBeforeViolation.First(), module);
            }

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
                int numEmptySlots = 0;
                var slots =
                    deviceGraph.GetSlots(rack).OrderBy(slot => slot.SlotPositionInRack).ToList();

                Slot previousEmptySlot = null;
                // Starting at index 1 means the lowest slot is never counted as empty, so an empty
                // first slot alone never triggers the warning.
                for (int index = 1; index < slots.Count; index++)
                {
                    var slot = slots[index];
                    var articleCount = deviceGraph.GetArticles(slot).Count();

                    // Given slots 0 occupied, 1 and 2 empty and 3 occupied, slot 3 triggers a
                    // violation whose Object is slot 2, the last empty slot seen.
                    if (articleCount > 0 && numEmptySlots > 0)
                    {
                        ConstraintViolations.Add(new RuleConstraintViolation
                            {
                                Parent = device,
                                Object = previousEmptySlot,
                                Rule = this
                            });

                        // Only the first gap per rack is reported. Other racks are still checked,
                        // so one device can get one warning per rack.
                        break;
                    }

                    if (articleCount == 0)
                    {
                        numEmptySlots++;
                        previousEmptySlot = slot;
                    }
                }
            }
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => ("ET200_AL") == d.DeviceTypeId);
        }
    }
}
