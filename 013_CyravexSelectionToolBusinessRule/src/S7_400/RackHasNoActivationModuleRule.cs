/*
 * Warning rule requiring every "Extension" rack of an S7_400 device to hold a module in the
 * "ActivationModule" group. The first rack without one produces a single violation for the device,
 * and the check ends there.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.S7_400
{
    public class RackHasNoActivationModuleRule : BaseDeviceRuleS7400
    {
        public RackHasNoActivationModuleRule()
        {
            RuleType = "Warning";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            var extensionRacks = DeviceHelper.GetRacks(deviceGraph, device).Where(r => r.RackType == "Extension").ToList();

            if (!extensionRacks.Any())
                return;

            foreach (var rack in extensionRacks)
            {
                var rackHasActivationModule = false;

                foreach (var slot in RackHelper.GetSlots(deviceGraph, rack))
                {
                    var slotModule = SlotHelper.GetModule(deviceGraph, slot);

                    // The flag is overwritten per occupied slot, but the loop breaks as soon as it
                    // is true, so it ends up true if any slot holds one. Empty slots leave it
                    // unchanged.
                    if (null != slotModule)
                        rackHasActivationModule = ProductService.IsMemberOfArticleGroup(slotModule.Mlfb, "ActivationModule");

                    if (rackHasActivationModule)
                        break;
                }

                if (!rackHasActivationModule)
                {
                    ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this });
                    // Only one violation per device, however many extension racks lack the module.
                    return;
                }
            }
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "S7_400" == d.DeviceTypeId);
        }
    }
}
