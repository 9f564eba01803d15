/*
 * Counts the racks of each selected device and flags devices that exceed MaxRackCount.
 * OnDeviceSelected only records the device graph, and Then evaluates it later.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.Base
{
    public abstract class BaseRackCountExceededRule : PureBaseDeviceRule
    {
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            WhenResults.Add(new RuleConstraint(deviceGraph, this));
        }

        public override void Then()
        {
            foreach (var result in GetWhenResultObjects<ISolutionGraph>())
            {
                var device = GetDevice(result);
                // The limit itself is allowed: with MaxRackCount 2, a device with 2 racks passes
                // and one with 3 is flagged. The limit is passed as an involved object, presumably
                // for the message.
                if (DeviceHelper.GetRacks(result, device, false).ToList().Count > MaxRackCount)
                {
                    ConstraintViolations.Add(new RuleConstraintViolation{Object = device, Rule = this, InvolvedObjects = new object[]{MaxRackCount}});
                }
            }
        }

        protected abstract int MaxRackCount { get; }
    }
}
