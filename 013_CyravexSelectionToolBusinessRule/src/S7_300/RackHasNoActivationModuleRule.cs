/*
 * Warns when a multi-rack S7-300 device has a rack without a module from the "ActivationModule"
 * group. Each rack's slots are scanned until such a module turns up. The first rack without one
 * adds a single violation and stops the loop, with no retraction.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Business.Rules.S7_300
{
    public class RackHasNoActivationModuleRule : BaseDeviceRuleS7300
    {
        public RackHasNoActivationModuleRule()
        {
            RuleType = "Warning";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            var racks = DeviceHelper.GetRacks(deviceGraph, device, false).ToList();
            
            // A device with a single rack, or none, is never warned about.
            if (racks.Count() <= 1)
                return;

            foreach (var rack in racks)
            {
                var containsActivationModule = false;
                var slots = RackHelper.GetSlots(deviceGraph, rack);

                foreach (var slot in slots)
                {
                    var module = SlotHelper.GetModule(deviceGraph, slot);
                    // Empty slots leave the flag unchanged, and since the loop breaks as soon as
                    // it turns true, it is still false whenever a later module is checked.
                    if (null != module) 
                        containsActivationModule = ProductService.IsMemberOfArticleGroup(module.Mlfb, "ActivationModule");

                    if (containsActivationModule)
                        break;
                }

                if (!containsActivationModule)
                {
                    ConstraintViolations.Add(new Cyravex.Rule.RuleConstraintViolation
                    {
                        Object = device,
                        Rule = this
                    });

                    break;
                }
            }
        }

        public override bool When()
        {
            if (!base.When())
                return false;

            return IterateDevices(d => ("S7_300" == d.DeviceTypeId));
        }
    }
}
