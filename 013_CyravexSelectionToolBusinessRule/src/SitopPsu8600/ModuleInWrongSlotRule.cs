/*
 * Flags SitopPsu8600 devices whose modules sit in slots the product service rejects. When filters
 * devices through IterateDevices. For each selected graph, OnDeviceSelected walks every rack and
 * slot, skips empty slots and asks AllowToSelectSlot about each plugged module. Each rejected slot
 * adds an Error violation for the device and retracts the device fact.
 */
namespace Cyravex.SelectionTool.Business.Rules.SitopPsu8600 {
    using Cyravex.Rule;
    using System;
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.SelectionTool.Business.Rules.Base;

    public class ModuleInWrongSlotRule : BaseDeviceRule {

        public ModuleInWrongSlotRule() {
            this.RuleType = "Error";
        }

        /// <summary>
        /// The loop keeps going after a rejection, so a device with two misplaced modules gets two
        /// violations and two Retract calls.
        /// </summary>
        private void CheckModuleSlotPosition(Slot currentSlot, Module module, Device device, ISolutionGraph deviceGraph) {
            var slotAllowed = this.ProductService.AllowToSelectSlot(currentSlot, module.Mlfb, false, device.DeviceTypeId, deviceGraph);
            if (!slotAllowed) {
                this.ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this });
                this.FactLocator.Retract(device);
            }
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph) {
            var device = this.GetDevice(deviceGraph);
            // Without a device there is nothing to check, so the rule adds no violation.
            if (null == device) {
                return;
            }
            foreach (var rack in deviceGraph.GetRacks(device)) {
                foreach (var slot in deviceGraph.GetSlots(rack)) {
                    var module = deviceGraph.GetModule(slot);
                    if (module == null) {
                        continue;
                    }
                    this.CheckModuleSlotPosition(slot, module, device, deviceGraph);
                }
            }
        }
        public override bool When() {
            if (!base.When()) {
                return false;
            }
            // == on strings is an exact, case-sensitive match, so only the DeviceTypeId
            // "SitopPsu8600" passes this filter.
            if (!this.IterateDevices(d => "SitopPsu8600" == d.DeviceTypeId)) {
                return false;
            }
            return true;
        }
    }
}
