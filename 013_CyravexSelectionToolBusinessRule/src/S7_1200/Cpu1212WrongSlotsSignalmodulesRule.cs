using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;
using System;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.S7_1200
{
    /// <summary>
    /// This rule checks, if modules are plugged to the right of the slots allowed for a cpu 1212.
    /// It ensures that a constraint violation appears in the alerts, if
    /// modules are plugged beyond the allowed slots.
    /// </summary>
    public class Cpu1212WrongSlotsSignalmodulesRule : BaseDeviceRuleS71200
    {
        public Cpu1212WrongSlotsSignalmodulesRule()
        {
            RuleType = RuleTypes.Error;
        }

        /// <summary>
        /// Checks the right neighbor.
        /// </summary>
        /// <param name="rack">The rack.</param>
        /// <param name="cpuSlot">The cpu slot.</param>
        /// <param name="deviceGraph">The device graph.</param>
        /// <param name="device">The device.</param>
        private void CheckRightNeighbor(Rack rack, Slot cpuSlot, ISolutionGraph deviceGraph, Device device)
        {
            // Get all slots of the rack
            var slots = RackHelper.GetSlots(deviceGraph, rack).ToList();

            // Slots are ordered by position so the index offsets count physical neighbours.
            if (slots.Any())
                slots = slots.OrderBy(slot => slot.SlotPositionInRack).ToList();

            // Skips the CPU slot itself plus the two slots to its right, so a module in the third
            // slot after the CPU or beyond fails. With the CPU at index 1, the check starts at
            // index 4. The 2 and 3 passed below name these limits for the alert.
            for (var i = slots.IndexOf(cpuSlot) + 1 + 2; i < slots.Count; i++)
                // If there is at least one module beyond the allowed slots, this rule fails
                if (SlotHelper.GetArticles(deviceGraph, slots[i], false, false).Any())
                {
                    // A violation is added for every occupied slot past the limit, so one rack can
                    // report several.
                    ConstraintViolations.Add(new RuleConstraintViolation
                    {
                        Object = device,
                        Rule = this,
                        InvolvedObjects = new object[] { 2, 3 }
                    });

                    FactLocator.Retract(device);
                    FactLocator.Retract(deviceGraph);
                }
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            // Select the device
            var device = GetDevice(deviceGraph);

            // Device has to exist
            if (null == device)
                return;

            // Iterate all racks for current device
            foreach (var rack in DeviceHelper.GetRacks(deviceGraph, device, false))
                // Iterate all slots in the rack
                foreach (var slot in RackHelper.GetSlots(deviceGraph, rack))
                {
                    // If a fitting article is found, process it
                    var cpu = deviceGraph.GetModule(slot);

                    if (null != cpu && ProductService.IsMemberOfArticleGroup(cpu.Mlfb, ArticleProperties.Values.ArticleGroup.Cpu1212C))
                    {
                        // At this point we have a cpu 1212 and the comlete rack.
                        // We can execute the check in the checking method.
                        CheckRightNeighbor(rack, slot, deviceGraph, device);
                        // Only the first CPU 1212 found is checked, and the other racks are not
                        // examined.
                        return;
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
