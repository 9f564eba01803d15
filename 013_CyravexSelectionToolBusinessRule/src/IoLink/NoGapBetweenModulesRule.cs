/*
 * Warns when an IoLink device's rack has an empty slot position below its highest plugged slot.
 * For each rack, OnDeviceSelected collects the occupied positions and finds the positions missing
 * from 0 up to the highest. It then reports the slot at the first gap, with the device as parent.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Facts;

namespace Cyravex.SelectionTool.Business.Rules.IoLink
{
    public class NoGapBetweenModulesRule : BaseDeviceRule
    {
        public NoGapBetweenModulesRule() {
            RuleType = "Warning";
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
                var pluggedSlots = RackHelper.GetSlots(deviceGraph, rack)
                                             .Where(slot => SlotHelper.HasModule(deviceGraph, slot))
                                             .OrderBy(slot => slot.SlotPositionInRack)
                                             .ToList();
                if (!pluggedSlots.Any())
                {
                    continue;
                }

                var pluggedSlotPositions = pluggedSlots.Select(slot => slot.SlotPositionInRack).ToList();
                // Enumerable.Range(0, max) yields 0 to max-1, so the highest plugged position is
                // never a gap. Plugged positions 1 and 3 give gaps 0 and 2, while plugged
                // positions 0 and 1 give none.
                var gapSlotPositions = Enumerable.Range(0, pluggedSlotPositions.Max()).Except(pluggedSlotPositions);
                // Except returns a lazy sequence, so it is materialized once before the Any and
                // First calls.
                var enumerable = gapSlotPositions as IList<int> ?? gapSlotPositions.ToList();
                if (!enumerable.Any())
                {
                    continue;
                }

                // The violation points at the slot whose position equals the first gap.
                // FirstOrDefault gives null if no slot has that position.
                ConstraintViolations.Add(new RuleConstraintViolation
                                         {
                                             Parent = device,
                                             Object = RackHelper.GetSlots(deviceGraph, rack)
                                                                .FirstOrDefault(slot => slot.SlotPositionInRack == enumerable.First()),
                                             Rule = this
                                         });
                // Returning after the first violation reports at most one gap per device, even
                // when it has several racks.
                return;
            }
        }

        public override bool When() {
            return base.When() && IterateDevices(d => ("IoLink" == d.DeviceTypeId));
        }
    }
}
