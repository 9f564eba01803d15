/*
 * Warns when an "Im361" module plugged into an S7-300 device's racks has no accessory from the
 * "ConnectionCableIm360Im361" group. It adds at most one violation per device and retracts
 * nothing.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Business.Rules.S7_300
{
    public class Im361NoConnectionCableRule : BaseDeviceRuleS7300
    {
        public Im361NoConnectionCableRule()
        {
            RuleType = "Warning";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            // True when every IM361 has at least one cable accessory; with no IM361 at all, All
            // over an empty sequence is also true, so no warning is raised.
            var modulesHasNoConnectionCable = DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device).ToList()
                .Where(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "Im361"))
                .Select(im361 => ModuleHelper.GetAccessories(deviceGraph, im361)
                    .Any(acc => ProductService.IsMemberOfArticleGroup(acc.Mlfb, "ConnectionCableIm360Im361")))
                .All(cableAny => cableAny);

            if (modulesHasNoConnectionCable)
                return;

            ConstraintViolations.Add(new Cyravex.Rule.RuleConstraintViolation
            {
                Object = device,
                Rule = this
            });
        }


        public override bool When()
        {
            if (!base.When())
                return false;

            return IterateDevices(d => ("S7_300" == d.DeviceTypeId));
        }
    }
}
