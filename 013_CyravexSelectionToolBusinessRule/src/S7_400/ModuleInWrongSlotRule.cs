/*
 * Error rule that checks, rack by rack, that each plugged module sits in a slot the product
 * service allows. Racks without slot-type data are skipped. For the first misplaced module it
 * records a violation with the slot name and the allowed slot names present in that rack, retracts
 * the device and graph, and stops checking the device.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.S7_400
{
    public class ModuleInWrongSlotRule : BaseDeviceRuleS7400
    {
        public ModuleInWrongSlotRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            if (null == device)
                return;

            foreach (var rack in DeviceHelper.GetRacks(deviceGraph, device))
            {
                var rackType = rack.RackType;
                var rackStructure = ProductService.GetSlotTypes(rack.Mlfb, device.DeviceTypeId, rackType).ToList();

                if (!rackStructure.Any())
                    continue;

                foreach (var currentSlot in RackHelper.GetSlots(deviceGraph, rack))
                {
                    var module = deviceGraph.GetModule(currentSlot);

                    if (null == module)
                        continue;

                    // The return ends the check for all racks, not just this one, because the
                    // device has already been retracted.
                    if (!CheckModuleSlotPosition(currentSlot, module, device, rackStructure, deviceGraph))
                        return;
                }
            }
        }

        /// <summary>
        /// A module with SlotCount above 1 also passes when the slot left of currentSlot is
        /// allowed. When there is no predecessor, the current slot is tested again.
        /// </summary>
        private bool CheckModuleSlotPosition(Slot currentSlot, Module module, Device device, IEnumerable<SlotType> rackStructure, ISolutionGraph deviceGraph)
        {
            if (ProductService.AllowToSelectSlot(currentSlot, module.Mlfb, false, device.DeviceTypeId, deviceGraph))
                return true;

            if (ProductService.GetArticlePropertyValue(module.Mlfb, "SlotCount").AsInt() > 1 && ProductService.AllowToSelectSlot(SlotHelper.GetPredecessorSlot(deviceGraph, currentSlot) ?? currentSlot, module.Mlfb, false, device.DeviceTypeId, deviceGraph))
                return true;

            // Only allowed slots whose SlotId exists in this rack are listed. Each name is
            // followed by ", ", so the text ends with a trailing separator. It is empty when the
            // assignment is null or no slot matches.
            var allowedSlots = ProductService.GetSlotAssignment(module.Mlfb);
            var allPossibleSlots = new StringBuilder();
            if (null != allowedSlots)
                foreach (var possibleSlotType in allowedSlots)
                {
                    var foundSlotType = rackStructure.Where(slotType => slotType.SlotId == possibleSlotType.SlotId)
                        .FirstOrDefault();

                    if (foundSlotType == null)
                        continue;

                    allPossibleSlots.Append(possibleSlotType.SlotName + ", ");
                }

            ConstraintViolations.Add(new RuleConstraintViolation
                { Object = device, Rule = this, InvolvedObjects = new object[] { currentSlot.Name, allPossibleSlots.ToString() } });

            FactLocator.Retract(device);
            FactLocator.Retract(deviceGraph);

            return false;
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "S7_400" == d.DeviceTypeId);
        }
    }
}
