/*
 * Flags an AsInterface device as a warning when none of its racks holds a plugged module.
 * OnDeviceSelected adds the violation directly, so no Then step is needed.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.AsInterface
{
    public class NoArticleRule : PureBaseDeviceRule
    {
        public NoArticleRule()
        {
            RuleType = "Warning";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var thisDevice = GetDevice(deviceGraph);

            if (null == thisDevice)
            {
                return;
            }

            // Any plugged module is enough to pass the check, so the violation is only added when
            // the rack list yields no modules.
            if (DeviceHelper.GetModulesPluggedInRacks(deviceGraph, thisDevice).Any())
            {
                return;
            }

            ConstraintViolations.Add(new RuleConstraintViolation{Object = thisDevice, Rule = this});
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            // The base checks run first. IterateDevices then gets a predicate that matches devices
            // by their AsInterface type id.
            return IterateDevices(d => "AsInterface" == d.DeviceTypeId);
        }
    }
}
