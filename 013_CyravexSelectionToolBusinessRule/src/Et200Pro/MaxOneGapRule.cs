/*
 * Reports an error for an ET200_PRO device when more than one empty slot comes before an occupied
 * slot in its first rack. The violation names the last empty slot seen as its object, with the
 * device as its parent.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.Et200Pro
{
    public class MaxOneGapRule : BaseDeviceRuleEt200Pro
    {
        public MaxOneGapRule() { RuleType = "Error"; }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device) return;
            var rack = deviceGraph.GetRacks(device).FirstOrDefault();
            if (null == rack) return;

            var gapCount = 0;
            var slots = deviceGraph.GetSlots(rack).OrderBy(s => s.SlotPositionInRack).ToList();
            Slot lastSlot = null;
            // The loop starts at index 1, so the slot at the lowest position is never checked.
            for (var i = 1; i < slots.Count; i++)
            {
                var articleCount = SlotHelper.GetArticles(deviceGraph, slots[i], false, false).Count();

                // gapCount adds up every empty slot seen so far and is never reset; for example,
                // empty slots at indexes 1 and 3 followed by a module at 4 give a count of 2 and
                // flag slot 3. Empty slots at the end of the rack never trigger the rule.
                if (articleCount > 0 && gapCount > 1)
                {
                    ConstraintViolations.Add(new RuleConstraintViolation { Parent = device, Object = lastSlot, Rule = this });
                    FactLocator.Retract(device);
                    FactLocator.Retract(deviceGraph);
                    return;
                }
                if (articleCount == 0)
                {
                    gapCount++;
                    lastSlot = slots[i];
                }
            }
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "ET200_PRO" == d.DeviceTypeId);
        }
    }
}
