using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;
using System;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.S7_1200
{
    /// <summary>
    /// This rule checks, if there's a gap in any of the racks.
    /// It ensures that a constraint violation appears in the alerts, if
    /// modules are placed right after an empty slot behind the central module, sensing an unintended gap.
    /// </summary>
    public class RackHasGapRule : BaseDeviceRuleS71200
    {
        public RackHasGapRule()
        {
            RuleType = RuleTypes.Warning;
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            // Get device
            var device = GetDevice(deviceGraph);

            // Get all racks for this device
            var racks = DeviceHelper.GetRacks(deviceGraph, device, false).ToList();

            // Go no further if rack list is empty
            if (!racks.Any()) return;

            // Scanning starts at slot "103". Once a slot holding something has been seen, an empty
            // slot sets detected, and the next occupied slot reports the gap.
            bool centralmodule = false;
            bool countedModuleFound = false;
            bool detected = false;

            // only look at the first rack here. because for the first time we decide for one rack. only afterwards a gap is possible!
            var rack = racks[0];

            // Get the rack slots and order them by position, otherwise random order might occure which causes wrong rule calculation results
            var slots = RackHelper.GetSlots(deviceGraph, rack).OrderBy(s => s.SlotPositionInRack).ToList();

            // Slots before the central module slot are ignored.
            foreach (var slot in slots)
            {

                if (slot.Name == "103")
                    centralmodule = true;

                if (!centralmodule)
                    continue;

                // Select the module from the given slot
                var foundArticle = SlotHelper.GetModule(deviceGraph, slot);

                if (null == foundArticle)
                {
                    // First empty found after central module plug in
                    if (countedModuleFound)
                        detected = true;
                    continue;
                }
                else
                {
                    // Don't count articles with this order number
                    if (foundArticle.Mlfb != "6GK7277-1AA10-0AA0")
                        countedModuleFound = true;

                    // Gap detected on first module after central module plug in
                    if (detected)
                    {
                        ConstraintViolations.Add(new RuleConstraintViolation
                        {
                            Object = device,
                            Rule = this,
                            InvolvedObjects = new object[] { slots[slots.IndexOf(slot) - 1] }
                        });
                        // Only the first gap is reported, and the rule does not retract the
                        // device.
                        return;
                    }
                }
            }
        }

        public override bool When()
        {
            if (!base.When()) return false;

            return IterateDevices(d => d.DeviceTypeId == "S7_1200");
        }
    }
}
