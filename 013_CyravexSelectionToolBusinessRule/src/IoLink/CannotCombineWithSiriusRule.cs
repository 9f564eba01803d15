/*
 * Rejects IoLink devices that mix SiriusCompactStarter modules with other modules in one rack. For
 * each rack with more than one slot, the module in the first occupied slot decides whether the
 * rack is checked. If that module is a SiriusCompactStarter, CheckIfAllModulesAreSirius looks for
 * any module outside that group. The first such module's slot is reported as an Error violation,
 * and then the device and its graph are retracted from FactLocator.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.IoLink
{
    public class CannotCombineWithSiriusRule : BaseDeviceRule
    {
        public CannotCombineWithSiriusRule()
        {
            RuleType = "Error";
        }

        /// <summary>
        /// Reached at most once per rack, from CheckIfAllModulesAreSirius, so a device mixing
        /// modules in two racks gets two violations and two pairs of retract calls.
        /// </summary>
        private void AddConstraintAndRetract(ISolutionGraph deviceGraph, Device device, Slot slotsWithModule)
        {
            AddConstraintViolationForSlot(device, slotsWithModule);
            FactLocator.Retract(device);
            FactLocator.Retract(deviceGraph);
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

        private void CheckIfAllModulesAreSirius(ISolutionGraph deviceGraph, List<Slot> slotsWithModules, Device device)
        {
            // This is a lazy query: each enumeration fetches every occupied slot's module and
            // filters it again, so both Any and FirstOrDefault below run it.
            var modulesToCheck = slotsWithModules.Select(slot => SlotHelper.GetModule(deviceGraph, slot)).Where(module => !ProductService.IsMemberOfArticleGroup(module.Mlfb, "SiriusCompactStarter"));

            if (modulesToCheck.Any())
            {
                // Only the first non-Sirius module is reported; for example, occupied slots
                // holding Sirius, other and other produce one violation naming the second slot.
                Slot slot = deviceGraph.GetSlot(modulesToCheck.FirstOrDefault());
                AddConstraintAndRetract(deviceGraph, device, slot);
            }
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (device == null)
            {
                return;
            }

            var racks = DeviceHelper.GetRacks(deviceGraph, device);
            var slots = racks.Select(rack => RackHelper.GetSlots(deviceGraph, rack).ToList());

            foreach (var allSlotsList in slots)
            {
                // A rack with one slot or none is skipped; the remaining racks are still checked.
                if (allSlotsList.Count <= 1)
                {
                    continue;
                }

                var slotsWithModule = allSlotsList.Where(slot => SlotHelper.HasModule(deviceGraph, slot)).ToList();
                // The first occupied slot's module, in the order GetSlots returns them, decides;
                // if it is not Sirius, the rack is left alone even when later modules are Sirius.
                var module = slotsWithModule.Select(item => SlotHelper.GetModule(SolutionGraph, item)).ToList().FirstOrDefault();

                // No plugged module in this rack also skips just this rack.
                if (module == null)
                {
                    continue;
                }

                if (ProductService.IsMemberOfArticleGroup(module.Mlfb, "SiriusCompactStarter"))
                {
                    CheckIfAllModulesAreSirius(deviceGraph, slotsWithModule, device);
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
