/*
 * Warns when the first module found in the first rack of an ET200_PRO device, scanning slots in
 * RuleHelper.GetReversedSlots order, is in article group "RepairSwitchSaftyLocal". The violation
 * records the device itself, not the slot.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.Et200Pro
{
    public class LastModuleSafetyRepairSwitchRule : BaseDeviceRuleEt200Pro
    {
        public LastModuleSafetyRepairSwitchRule() { RuleType = "Warning"; }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device) return;
            var rack = DeviceHelper.GetRacks(deviceGraph, device, false).FirstOrDefault();
            if (null == rack) return;

            var slots = RuleHelper.GetReversedSlots(deviceGraph, rack);
            if (slots == null) return;

            // Only the first occupied slot matters: any other module breaks out without a
            // violation, and a match adds one and also breaks.
            foreach (var slot in slots)
            {
                var module = SlotHelper.GetModule(deviceGraph, slot);
                if (null == module) continue;
                if (!ProductService.IsMemberOfArticleGroup(module.Mlfb, "RepairSwitchSaftyLocal"))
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
