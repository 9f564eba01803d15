/*
 * Reports ScalanceX300 modules that sit in a slot ProductService does not allow. OnDeviceSelected
 * walks each rack's slots. It skips racks that have no slot structure for their Mlfb, device type
 * and rack type, and it skips empty slots. CheckModuleSlotPosition adds a violation on the device
 * naming the module, the current slot and the allowed slots, then retracts the device.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.ServiceLocation;


namespace Cyravex.SelectionTool.Business.Rules.ScalanceX300
{
    public class ModuleInWrongSlotRule : BaseDeviceRule
    {
        public ModuleInWrongSlotRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            if (null == device)
            {
                return;
            }

            var racks = DeviceHelper.GetRacks(deviceGraph, device);

            foreach (var rack in racks)
            {
                string rackType = rack.RackType;
                var rackStructure = ProductService.GetSlotTypes(rack.Mlfb, device.DeviceTypeId, rackType).ToList();
                
                // A rack with an empty structure is not checked, so its modules never raise a
                // violation.
                if (!rackStructure.Any())
                {
                    continue;
                }

                var slots = RackHelper.GetSlots(deviceGraph, rack);

                foreach (var slot in slots)
                {
                    var module = deviceGraph.GetModule(slot);

                    if (null == module)
                    {
                        continue;
                    }

                    CheckModuleSlotPosition(slot, module, device, rackStructure, deviceGraph);
                }
            }
        }

        private void CheckModuleSlotPosition(Slot currentSlot, Module module, Device device, IEnumerable<SlotType> rackStructure, ISolutionGraph deviceGraph)
        {
            if (null == module)
            {
                throw new RuleException(this, "module is null");
            }

            if (!ProductService.AllowToSelectSlot(currentSlot, module.Mlfb, false, device.DeviceTypeId, deviceGraph))
            {
                var slotAssignment = ProductService.GetSlotAssignment(module.Mlfb);
                var diffSlotsNames = new StringBuilder();

                if (slotAssignment != null)
                {
                    var listSlots = rackStructure.ToList();

                    // Keeps only the assigned slot types whose SlotId also appears in this rack's
                    // structure. Example: a module assigned to SlotIds 1 and 4, in a rack offering
                    // 1 to 3, lists only slot 1's name.
                    foreach (var possibleSlotType in slotAssignment)
                    {
                        var matchingSlotType = listSlots.Where(slotType => slotType.SlotId == possibleSlotType.SlotId).FirstOrDefault();
                        
                        if (null != matchingSlotType)
                        {
                            // Each name is followed by ", ". The string stays empty when there is
                            // no assignment or no SlotId matches.
                            diffSlotsNames.Append(possibleSlotType.SlotName + ", ");
                        }
                    }
                }

                ConstraintViolations.Add(new RuleConstraintViolation
                {
                    Object   = device,
                    Rule     = this,
                    InvolvedObjects = new object[] { module, currentSlot.Name, diffSlotsNames.ToString() }
                });

                // The retract runs once for each disallowed module, after its violation is
                // recorded.
                FactLocator.Retract(device);
            }
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "ScalanceX300" == d.DeviceTypeId);
        }
    }
}
