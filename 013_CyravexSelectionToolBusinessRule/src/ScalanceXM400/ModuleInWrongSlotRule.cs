/*
 * Reports modules plugged into slots that the product data does not allow on a ScalanceXM400
 * device. OnDeviceSelected walks every rack of the device, skips racks with no slot types for
 * their Mlfb, device type and rack type, and hands each occupied slot to CheckModuleSlotPosition.
 * That method asks ProductService whether the module may sit in the slot. If not, it adds a
 * violation naming the module, the slot and the slots in this rack where the module could go, then
 * retracts the device fact.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Cyravex.SelectionTool.Business.Rules.ScalanceXM400
{
    public class ModuleInWrongSlotRule : BaseDeviceRuleScalanceXm400
    {
        public ModuleInWrongSlotRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device) { return; }

            
            var racks = DeviceHelper.GetRacks(deviceGraph, device);
            foreach (var rack in racks)
            {
                var rackType = rack.RackType;
                var rackStructure = ProductService.GetSlotTypes(rack.Mlfb, device.DeviceTypeId, rackType).ToList();

                // Racks without slot-type data cannot be checked, so they are passed over without
                // a violation.
                if (!rackStructure.Any()) { continue; }

                var slots = RackHelper.GetSlots(deviceGraph, rack);
                foreach (var currentSlot in slots)
                {
                    Module module = deviceGraph.GetModule(currentSlot);
                    if (null == module) { continue; }
                    CheckModuleSlotPosition(currentSlot, module, device, rackStructure, deviceGraph);
                }
            }
        }

        private void CheckModuleSlotPosition(Slot currentSlot, Module module, Device device, IEnumerable<SlotType> rackStructure, ISolutionGraph deviceGraph)
        {
            if (null == module)
            {
                throw new RuleException(this, "module is null");
            }

            if (ProductService.AllowToSelectSlot(currentSlot, module.Mlfb, false, device.DeviceTypeId, deviceGraph)) { return; }

            IEnumerable<SlotType> possibleSlotTypes = ProductService.GetSlotAssignment(module.Mlfb);
            StringBuilder possibleSlotsStringBuilder = new StringBuilder();

            if (null != possibleSlotTypes)
            {
                // Materialized once, so the lookup inside the loop does not re-enumerate
                // rackStructure for each candidate.
                List<SlotType> rackStructureList = rackStructure.ToList();
                foreach (SlotType possibleSlotType in possibleSlotTypes)
                {
                    // Only assignments whose SlotId also appears in this rack's structure are
                    // listed. For candidates A, B and C where only A and C exist in the rack, the
                    // text is "A, C, " with a trailing separator. If possibleSlotTypes is null,
                    // the text stays empty.
                    SlotType currentPossibleSlot = rackStructureList.Where(slotType => slotType.SlotId == possibleSlotType.SlotId)
                                                                    .FirstOrDefault();
                    if (null != currentPossibleSlot) 
                    {
                        possibleSlotsStringBuilder.Append(possibleSlotType.SlotName + ", ");
                    }
                }
            }
            ConstraintViolations.Add(new RuleConstraintViolation {
                                                                      Object = device, 
                                                                      Rule = this,
                                                                      InvolvedObjects = new object[]
                                                                      {
                                                                          module, 
                                                                          currentSlot.Name, 
                                                                          possibleSlotsStringBuilder.ToString()
                                                                      }
                                                                  });

            // The loops in OnDeviceSelected keep going after this, so each misplaced module on the
            // device adds its own violation.
            FactLocator.Retract(device);
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => d.DeviceTypeId == "ScalanceXM400");
        }
    }
}
