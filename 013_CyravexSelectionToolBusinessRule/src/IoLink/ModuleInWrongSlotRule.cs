/*
 * Rejects IoLink devices where a rack begins with a non-Sirius module that has more than one
 * IoLinkAdditionalPortCount port while other plugged modules in that rack are not such modules.
 * The module in the first occupied slot decides whether a rack is checked at all. Each other
 * module that fails IsNonSiriusQuadruplet is reported per slot as an Error violation, and the
 * device and graph are retracted with each report. Unlike the Sirius combination check, every
 * offending slot is reported, not only the first.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.IoLink
{
    public class ModuleInWrongSlotRule : BaseDeviceRule
    {
        public ModuleInWrongSlotRule()
        {
            RuleType = "Error";
        }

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

        private void CheckIfAllModulesAreQuadruplet(ISolutionGraph deviceGraph, List<Slot> slotsWithModules, Device device)
        {
            // The anonymous pairs keep each slot together with its module, so the slot can still
            // be reported after filtering on the module.
            var modulesToCheck = slotsWithModules.Select(slotsWithModule => new
            {
                slotsWithModule,
                module = SlotHelper.GetModule(deviceGraph, slotsWithModule)
            }).Where(a => !IsNonSiriusQuadruplet(a.module)).Select(a => a.slotsWithModule);

            foreach (var slot in modulesToCheck)
            {
                // Device and graph are retracted once per reported slot, so three offending slots
                // give three violations and three pairs of retract calls.
                AddConstraintAndRetract(deviceGraph, device, slot);
            }
        }

        /// <summary>
        /// A module qualifies when its port count is set and above 1 and it is not a
        /// SiriusCompactStarter; for example, count 4 non-Sirius gives true, count 1 or null gives
        /// false, and count 4 Sirius gives false.
        /// </summary>
        private bool IsNonSiriusQuadruplet(IArticle module)
        {
            var numberOfPortsOnModule = ProductService.GetArticlePropertyValue(module.Mlfb, "IoLinkAdditionalPortCount");
            var isModuleQuadruplet = false;

            if (!numberOfPortsOnModule.IsNull)
            {
                isModuleQuadruplet = numberOfPortsOnModule.AsInt() > 1;
            }

            var isModuleASirius = ProductService.IsMemberOfArticleGroup(module.Mlfb, "SiriusCompactStarter");

            return isModuleQuadruplet && !isModuleASirius;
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
                // A rack with one slot or none, or with no plugged module, ends the whole method
                // via return, so racks after it for this device are not checked.
                if (allSlotsList.Count <= 1)
                {
                    return;
                }

                var slotsWithModule = allSlotsList.Where(slot => SlotHelper.HasModule(deviceGraph, slot)).ToList();
                var module = slotsWithModule.Select(item => SlotHelper.GetModule(SolutionGraph, item)).ToList().FirstOrDefault();

                if (module == null)
                {
                    return;
                }

                // When the first module is not a non-Sirius quadruplet, nothing in this rack is
                // reported.
                if (IsNonSiriusQuadruplet(module))
                {
                    CheckIfAllModulesAreQuadruplet(deviceGraph, slotsWithModule, device);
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
