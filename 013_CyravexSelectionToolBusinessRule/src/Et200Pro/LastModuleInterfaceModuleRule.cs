/*
 * Warns when, for an ET200_PRO device, the first occupied slot of the first rack in
 * RuleHelper.GetReversedSlots order holds an interface module that is not also a CPU. It follows
 * the same path as the other end-of-rack rules: device, then first rack, then reversed slots, then
 * the first module found.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.Et200Pro
{
    public class LastModuleInterfaceModuleRule : BaseDeviceRuleEt200Pro
    {
        public LastModuleInterfaceModuleRule() { RuleType = "Warning"; }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device) return;
            var rack = DeviceHelper.GetRacks(deviceGraph, device, false).FirstOrDefault();
            if (null == rack) return;

            var slots = RuleHelper.GetReversedSlots(deviceGraph, rack);
            if (slots == null) return;

            foreach (var slot in slots)
            {
                var module = SlotHelper.GetModule(deviceGraph, slot);
                if (null == module) continue;
                // A module listed in both "Interfacemodule" and "Cpu" ends the loop with no
                // warning, so only an interface module outside the Cpu group is reported.
                if (!ProductService.IsMemberOfArticleGroup(module.Mlfb, "Interfacemodule") ||
                    ProductService.IsMemberOfArticleGroup(module.Mlfb, "Cpu"))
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
