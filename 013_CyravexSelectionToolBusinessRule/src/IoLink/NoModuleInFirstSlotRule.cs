/*
 * Reports an Error for each rack of an IoLink device whose lowest occupied slot is not at position
 * 0. Occupied slots are sorted by SlotPositionInRack. If the first of them sits at a position
 * other than 0, that slot is named in the violation and the device and graph are retracted. Racks
 * with no plugged modules pass.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.IoLink
{
    public class NoModuleInFirstSlotRule : BaseDeviceRule
    {
        public NoModuleInFirstSlotRule()
        {
            RuleType = "Error";
        }

        private void AddConstraintViolationForSlot(Device device, Slot slot)
        {
            var involvedObjests = new object[] { slot.Name };

            var constraint = new RuleConstraintViolation()
            {
                Object = device,
                Rule = this,
                InvolvedObjects = involvedObjests
            };

            ConstraintViolations.Add(constraint);
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (device == null)
            {
                return;
            }

            var racks = DeviceHelper.GetRacks(deviceGraph, device);

            foreach (var rack in racks)
            {
                // OrderBy is lazy, so Any and each First call below run the filter and the sort
                // again.
                var allSlotsList = RackHelper.GetSlots(deviceGraph, rack).Where(slot => SlotHelper.HasModule(deviceGraph, slot)).OrderBy(slot => slot.SlotPositionInRack);

                // For example, occupied positions 2 and 5 report the slot at 2, while positions 0
                // and 3 pass because only the lowest position is compared.
                if (allSlotsList.Any() && allSlotsList.First().SlotPositionInRack != 0)
                {
                    AddConstraintViolationForSlot(device, allSlotsList.First());
                    // Retraction happens inside the rack loop, so it repeats for every failing
                    // rack of the same device.
                    FactLocator.Retract(device);
                    FactLocator.Retract(deviceGraph);
                }
            }
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }
            return IterateDevices(d => "IoLink" == d.DeviceTypeId);
        }
    }
}
