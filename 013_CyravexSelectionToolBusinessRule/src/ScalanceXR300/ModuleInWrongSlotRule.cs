/*
 * Reports modules that sit in a slot the product service does not allow for them on ScalanceXR300
 * devices. For each rack of a matched device, it loads the rack's slot-type structure for that
 * rack's type and skips racks with no structure. Every slot that holds a module is checked. Each
 * placement that is not allowed adds an error violation listing the module, the slot name and the
 * slots the module could use on this rack, and it retracts the device fact.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Business.Rules.ScalanceXR300
{
    public class ModuleInWrongSlotRule : BaseDeviceRuleScalanceXR300
    {
        public ModuleInWrongSlotRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = this.GetDevice(deviceGraph);
            if (device == null)
                return;

            var racks = deviceGraph.GetRacks(device, false);
            foreach (var rack in racks)
            {
                var rackType = rack.RackType;
                var rackStructure = ProductService.GetSlotTypes(rack.Mlfb, device.DeviceTypeId, rackType).ToList();

                if (rackStructure.Any())
                {
                    var slots = deviceGraph.GetSlots(rack);
                    foreach (var slot in slots)
                    {
                        var module = deviceGraph.GetModule(slot);
                        // Empty slots are skipped here, so the null check in
                        // CheckModuleSlotPosition is not reached from this path.
                        if (module == null)
                            continue;
                        CheckModuleSlotPosition(slot, module, device, rackStructure, deviceGraph);
                    }
                }
            }
        }

        private void CheckModuleSlotPosition(Slot currentSlot, Module module, Device device, IEnumerable<SlotType> rackStructure, ISolutionGraph deviceGraph)
        {
            if (module == null)
            {
                throw new RuleException(this, "module is null");
            }

            if (!ProductService.AllowToSelectSlot(currentSlot, module.Mlfb, false, device.DeviceTypeId, deviceGraph))
            {
                var moduleSlots = ProductService.GetSlotAssignment(module.Mlfb);
                var possibleMountingPos = new StringBuilder();
                if (moduleSlots != null)
                {
                    var rackStructList = rackStructure.ToList();
                    // Lists only assignment slots whose SlotId appears in this rack's structure.
                    // For example, if the module is assigned slots 1 and 5 but the rack structure
                    // has only slot 1, only slot 1's name is listed.
                    foreach (var possibleSlotType in moduleSlots)
                    {
                        var structureSlotType = rackStructList.Where(slotType => slotType.SlotId == possibleSlotType.SlotId).FirstOrDefault();
                        if (structureSlotType != null)
                        {
                            // Each name is followed by ", ", so the finished text ends with a
                            // trailing separator.
                            possibleMountingPos.Append(possibleSlotType.SlotName + ", ");
                        }
                    }
                }

                ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this, InvolvedObjects = new object[] { module, currentSlot.Name, possibleMountingPos.ToString() } });
                // This runs for every module that is not allowed, so one device can be retracted
                // more than once.
                FactLocator.Retract(device);
            }
        }

        public override bool When()
        {
            return base.When() && this.IterateDevices(d => "ScalanceXR300" == d.DeviceTypeId);
        }
    }
}
