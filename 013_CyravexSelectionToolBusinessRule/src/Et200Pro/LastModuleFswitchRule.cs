/*
 * Raises a warning for an ET200_PRO device when the first occupied slot of its first rack, taken
 * in the order RuleHelper.GetReversedSlots returns, holds a module of article group "Fswitch".
 * OnDeviceSelected does the check, and When applies the rule only if the graph holds at least one
 * such device.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.Et200Pro
{
    public class LastModuleFswitchRule : BaseDeviceRuleEt200Pro
    {
        public LastModuleFswitchRule() { RuleType = "Warning"; }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device) return;
            var rack = DeviceHelper.GetRacks(deviceGraph, device, false).FirstOrDefault();
            if (null == rack) return;

            var slots = RuleHelper.GetReversedSlots(deviceGraph, rack);
            if(slots == null) return;

            // Empty slots are skipped and the first module found decides the result, so each call
            // adds at most one violation.
            foreach (var slot in slots)
            {
                var module = SlotHelper.GetModule(deviceGraph, slot);
                if (null == module) continue;
                if (!ProductService.IsMemberOfArticleGroup(module.Mlfb, "Fswitch"))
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
