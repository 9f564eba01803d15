/*
 * Warns when an IWLAN device has no articles other than racks. When narrows the base selection to
 * that device type, and OnDeviceSelected then records one violation per such device, with the
 * device's name as the involved object.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.IndustrialCommunication
{
    public class DeviceNotConfiguredRule : PureBaseDeviceRule
    {
        public DeviceNotConfiguredRule() {
            RuleType = "Warning";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            // Racks are left out of the count, so a device whose only article is its rack counts
            // as zero and is reported.
            if (DeviceHelper.GetArticles<Article>(deviceGraph, device, false).Count(art => !(art is Rack)) < 1)
            {
                ConstraintViolations.Add(new Cyravex.Rule.RuleConstraintViolation
                {
                    Object = device,
                    Rule = this,
                    InvolvedObjects = new object[]
                    {
                        device.Name
                    }
                });
            }
        }

        public override bool When() {
            return base.When() && IterateDevices(d => ("IWLAN" == d.DeviceTypeId));
        }
    }
}
