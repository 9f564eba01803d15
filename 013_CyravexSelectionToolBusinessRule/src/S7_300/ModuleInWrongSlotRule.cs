/*
 * Reports an error for each module of an S7-300 device that the product service does not allow in
 * its current slot. OnDeviceSelected walks every rack and its occupied slots and hands each module
 * to CheckModuleSlotPosition. That method collects the slot names where the module may go within
 * this rack's structure. It attaches them, with the current slot's name, to the violation.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cyravex.Graph;
using Cyravex.Rule;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Business.Rules.S7_300
{
    public class ModuleInWrongSlotRule : BaseDeviceRuleS7300
    {
        public ModuleInWrongSlotRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            Device device = GetDevice(deviceGraph);

            if (null == device)
                return;

            foreach (Rack rack in DeviceHelper.GetRacks(deviceGraph, device, false))
            {
                string rackType = rack.RackType;
                List<SlotType> rackStructure = ProductService.GetSlotTypes(rack.Mlfb, device.DeviceTypeId, rackType).ToList();

                // A rack with no known slot types is not checked at all, so its modules never
                // raise a violation here.
                if (!rackStructure.Any())
                    continue;

                foreach (Slot currentSlot in RackHelper.GetSlots(deviceGraph, rack))
                {
                    Module module = deviceGraph.GetModule(currentSlot);
                    if (null == module)
                        continue;

                    // The loop goes on after a violation, so several misplaced modules on one
                    // device can each add their own entry.
                    CheckModuleSlotPosition(currentSlot, module, device, rackStructure, deviceGraph);
                }
            }
        }

        /// <summary>
        /// Checks if the module is plugged into the correct slotpossition.
        /// </summary>
        private void CheckModuleSlotPosition(Slot currentSlot, Module module, Device device, IEnumerable<SlotType> rackStructure, ISolutionGraph deviceGraph)
        {
            if (null == module)
                throw new RuleException(this, "module is null");

            // A module with this article number is never checked.
            if ("6ES7195-7KF00-0XA0" == module.Mlfb)
                return;

            if (!ProductService.AllowToSelectSlot(currentSlot, module.Mlfb, false, device.DeviceTypeId, deviceGraph))
            {
                IEnumerable<SlotType> moduleSlot = ProductService.GetSlotAssignment(module.Mlfb);

                StringBuilder possibleSlotTypes = new StringBuilder();

                if (moduleSlot != null)
                {
                    List<SlotType> rack = rackStructure.ToList();
                    foreach (SlotType possibleSlotType in moduleSlot)
                    {
                        // Only slot types the module supports that also exist in this rack's
                        // structure are offered, matched by SlotId; each name is followed by ", ",
                        // giving for example "A, B, ".
                        SlotType isMatch = rack.Where(slotType => slotType.SlotId == possibleSlotType.SlotId).FirstOrDefault();
                        if (null != isMatch)
                        {
                            possibleSlotTypes.Append(possibleSlotType.SlotName + ", ");
                        }
                    }
                }

                ConstraintViolations.Add(new RuleConstraintViolation
                {
                    Object = device,
                    Rule = this,
                    InvolvedObjects = new object[] { currentSlot.Name, possibleSlotTypes.ToString() }
                });

                // Only the device is retracted here; the graph is left as it is.
                FactLocator.Retract(device);
            }
        }

        public override bool When()
        {
            if (!base.When())
                return false;

            return IterateDevices(d => ("S7_300" == d.DeviceTypeId));
        }
    }
}
