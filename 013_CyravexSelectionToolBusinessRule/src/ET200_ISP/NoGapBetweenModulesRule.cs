/*
 * Warns when a rack of an ET200_ISP device has a filled slot after an empty one, and offers an
 * automatic correction. OnDeviceSelected scans every rack by slot position, skipping the first
 * slot. It adds at most one violation per rack, pointing at the last empty slot before the filled
 * one. Correct takes such a violation, resolves the global solution graph, and moves the module
 * that follows the gap into the lowest empty slot at or before it.
 */
using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200_ISP
{
    /// <summary>
    ///     NoGapBetweenModulesRule.
    /// </summary>
    public class NoGapBetweenModulesRule : BaseDeviceRuleEt200Isp, IRuleConstraintViolationCorrection
    {
        #region ctors

        public NoGapBetweenModulesRule()
        {
            RuleType = "Warning";
        }

        #endregion ctors

        #region IRuleConstraintViolationCorrection Members

        /// <summary>
        /// Expects violation.Object to be a Slot whose Source is a Rack, and throws otherwise. It
        /// moves at most one module per call and returns true whenever it does not throw, even if
        /// nothing moved.
        /// </summary>
        public bool Correct(RuleConstraintViolation violation)
        {
            if (null == violation)
            {
                throw new Exception("violation is null");
            }
            var gapSlot = violation.Object as Slot;
            if (null == gapSlot)
            {
                throw new Exception("object in the violation is not from the type of slot.");
            }
            var graph = FactLocator.ResolveGlobal<ISolutionGraph>();
            var rack = gapSlot.Source as Rack;
            if (null == rack)
            {
                throw new Exception("The rack is null.");
            }
            var startSlotPosition = gapSlot.SlotPositionInRack;
            // The gap slot itself is included. For example, with empty slots at positions 2, 3 and
            // 4 and a module at 5, the gap is 4 and the module is re-plugged into 2.
            var emptySlotBeforeGap =
                graph.GetSlots(rack)
                    .Where(slo => slo.SlotPositionInRack <= startSlotPosition && null == graph.GetModule(slo))
                    .OrderBy(slo => slo.SlotPositionInRack)
                    .ToList();
            var nextSlot = SlotHelper.GetSuccessorSlot(graph, gapSlot);
            if (null != nextSlot && emptySlotBeforeGap.Count > 0)
            {
                var module = graph.GetModule(nextSlot);
                SlotHelper.RePlug(graph, emptySlotBeforeGap.First(), module);
            }
            return true;
        }

        #endregion

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }
            foreach (var rack in deviceGraph.GetRacks(device))
            {
                var detectedGaps = 0;
                var orderedSlots = RackHelper.GetSlots(deviceGraph, rack).OrderBy(slot => slot.SlotPositionInRack).ToList();
                Slot gapSlot = null;
                for (var i = 1; i < orderedSlots.Count; i++)
                {
                    var count = SlotHelper.GetArticles(deviceGraph, orderedSlots[i], false, false).Count();
                    // Any earlier empty slot in the rack counts as a gap. The break ends only this
                    // rack's scan, so each rack can add its own violation.
                    if (count > 0 && detectedGaps > 0)
                    {
                        ConstraintViolations.Add(new RuleConstraintViolation
                        {
                            Parent = device,
                            Object = gapSlot,
                            Rule = this
                        });
                        break;
                    }
                    if (count != 0)
                    {
                        continue;
                    }
                    detectedGaps++;
                    gapSlot = orderedSlots[i];
                }
            }
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "ET200_ISP" == d.DeviceTypeId);
        }
    }
}
