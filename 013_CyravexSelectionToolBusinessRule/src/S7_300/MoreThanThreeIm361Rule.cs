/*
 * Raises an error when an S7-300 device has more than three modules of the "Im361" group plugged
 * into its racks, then retracts the device and its graph.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Business.Rules.S7_300
{
    public class MoreThanThreeIm361Rule : BaseDeviceRuleS7300
    {
        public MoreThanThreeIm361Rule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            // Three IM361 modules are accepted; a fourth is the first count that triggers the
            // error.
            if (DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device).ToList()
                .Count(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "Im361")) > 3)
            {
                ConstraintViolations.Add(new Cyravex.Rule.RuleConstraintViolation
                {
                    Object = device,
                    Rule = this
                });

                FactLocator.Retract(device);
                FactLocator.Retract(deviceGraph);
            }
        }

        public override bool When()
        {
            if (!base.When())
                return false;

            // Same device-type filter as the other S7-300 rules.
            return IterateDevices(d => ("S7_300" == d.DeviceTypeId));
        }
    }
}
