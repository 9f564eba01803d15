/*
 * Adds a warning for an ET200_PRO device when the first module met in its first rack's slots,
 * walked in RuleHelper.GetReversedSlots order, belongs to article group "PowermoduleElectronic". A
 * missing device, rack or slot list ends the check without a result.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.Et200Pro
{
    public class LastModulePowerModuleElectronicRule : BaseDeviceRuleEt200Pro
    {
        public LastModulePowerModuleElectronicRule() { RuleType = "Warning"; }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device) return;
            var rack = DeviceHelper.GetRacks(deviceGraph, device, false).FirstOrDefault();
            if (null == rack) return;

            var slots = RuleHelper.GetReversedSlots(deviceGraph, rack);
            if (slots == null) return;

            // Slots without a module are passed over, and the first module reached stops the loop,
            // adding one violation if it matches and none otherwise.
            foreach (var slot in slots)
            {
                var module = SlotHelper.GetModule(deviceGraph, slot);
                if (null == module) continue;
                if (!ProductService.IsMemberOfArticleGroup(module.Mlfb, "PowermoduleElectronic"))
                    break;
                ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this });
                break;
            }
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "ET200_PRO" == d.DeviceTypeId);
        }
    }
}
