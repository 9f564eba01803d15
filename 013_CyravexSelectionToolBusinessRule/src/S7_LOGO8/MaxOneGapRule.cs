/*
 * Reports an error when the first rack of a LOGO8 device has a module in a slot that comes after
 * two or more empty slots. Slots are walked in ascending rack position, skipping the base slot.
 * Empty slots are counted, and the most recent empty slot is remembered. The first occupied slot
 * found after the second empty slot stops the walk, adds the violation for the remembered slot,
 * and retracts the device and its graph. Empty slots at the end of the rack are never reported.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;


namespace Cyravex.SelectionTool.Business.Rules.S7_LOGO8
{
    public class MaxOneGapRule : BaseDeviceRuleS7Logo8
    {
        public MaxOneGapRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            Device device = GetDevice(deviceGraph);
            if (ReferenceEquals(null, device))
                return;

            Rack rack = deviceGraph.GetRacks(device).FirstOrDefault();  // only one rack for LOGO8
            if (ReferenceEquals(null, rack))
                return;

            int slotsCounter = 0;
            // The slots must be sorted by position so that a gap is measured in physical order,
            // not in the order the graph returns them.
            var slots = deviceGraph.GetSlots(rack).OrderBy(s => s.SlotPositionInRack).ToList();
            Slot firstSlot = null;

            // slots[0] = baseslot
            for (int i = 1; i < slots.Count; i++)
            {
                // The two false arguments are passed through to SlotHelper.GetArticles unchanged.
                // A slot counts as empty when that call returns no articles.
                int count = SlotHelper.GetArticles(deviceGraph, slots[i], false, false).Count();
                // Example: with the order base, A, empty, empty, B, both empty slots have been
                // counted when B is reached, so the counter is 2. The violation names the second
                // empty slot. With a single empty slot before B, the counter is 1 and the layout
                // passes.
                if (count > 0 && slotsCounter > 1)
                {
                    ConstraintViolations.Add(new RuleConstraintViolation
                    {
                        Parent = device,
                        Object = firstSlot,
                        Rule = this,
                    });
                    FactLocator.Retract(device);
                    FactLocator.Retract(deviceGraph);
                    return;
                }

                if (count == 0)
                {
                    slotsCounter++;
                    // Despite its name, firstSlot is overwritten on every empty slot. It therefore
                    // holds the last empty slot seen before the occupied one.
                    firstSlot = slots[i];
                }
            }
        }

        public override bool When()
        {
            if (!base.When())
                return false;
            return IterateDevices(d => "LOGO8" == d.DeviceTypeId);                      // Rule is only matching for devices with DeviceTypeId LOGO8
        }
    }
}
