/*
 * Reports an error when, in the first rack of an ET200_ISP device, a filled slot follows two or
 * more empty slots. Slots are ordered by position and the leading slots are skipped. The scan
 * stops at the first violation, which points at the last empty slot seen and names the device as
 * parent.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200_ISP
{
    /// <summary>
    ///     MaxOneGapRule.
    /// </summary>
    public class MaxOneGapRule : BaseDeviceRuleEt200Isp
    {
        #region ctors

        public MaxOneGapRule()
        {
            RuleType = "Error";
        }

        #endregion ctors

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }
            var rack = deviceGraph.GetRacks(device).FirstOrDefault();
            if (null == rack)
            {
                return;
            }
            // Two slots are skipped by default, plus one more for each of
            // "RedundantInterfacemodule" and "RedundantPowerSupply" that equals bool.TrueString.
            // With both set, the scan starts at index 4.
            var startIndex = 2;
            if (device.Properties.GetKeyValue("RedundantInterfacemodule") as string == bool.TrueString)
            {
                startIndex++;
            }
            if (device.Properties.GetKeyValue("RedundantPowerSupply") as string == bool.TrueString)
            {
                startIndex++;
            }
            var detectedGaps = 0;
            var orderedSlots = RackHelper.GetSlots(deviceGraph, rack).OrderBy(s => s.SlotPositionInRack).ToList();
            Slot gapSlot = null;
            for (var i = startIndex; i < orderedSlots.Count; i++)
            {
                var count = SlotHelper.GetArticles(deviceGraph, orderedSlots[i], false, false).Count();
                // Gaps are counted across the whole scan and are not reset after a filled slot.
                // For example, the sequence empty, filled, empty, filled reaches detectedGaps 2 at
                // the last filled slot and reports the second empty slot.
                if (count > 0 && detectedGaps > 1)
                {
                    ConstraintViolations.Add(new RuleConstraintViolation
                    {
                        Parent = device,
                        Object = gapSlot,
                        Rule = this
                    });
                    FactLocator.Retract(device);
                    FactLocator.Retract(deviceGraph);
                    return;
                }
                if (count != 0)
                {
                    continue;
                }
                detectedGaps++;
                gapSlot = orderedSlots[i];
            }
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "ET200_ISP" == d.DeviceTypeId);
        }
    }
}
