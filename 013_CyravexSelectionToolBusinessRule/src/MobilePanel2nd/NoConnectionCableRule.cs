/*
 * Warns about MobilePanel2nd devices that have no accessory from the "Cable" article group. When
 * iterates only MobilePanel2nd devices and, unlike NoConnectionBoxRule, does not wait for any
 * auto-rule fact. OnDeviceSelected adds a constraint violation for a device with no matching
 * accessory.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.MobilePanel2nd
{
    public class NoConnectionCableRule : BaseDeviceRule
    {
        public NoConnectionCableRule()
        {
            RuleType = "Warning";
        }

        private bool IsConnectionCable(Accessory accessory)
        {
            // Membership is decided by the product service using the accessory's Mlfb.
            return ProductService.IsMemberOfArticleGroup(accessory.Mlfb, "Cable");
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }

            // Accessories are read from the device subgraph passed in, and one cable among them is
            // enough to skip the warning.
            if (DeviceHelper.GetArticles<Accessory>(deviceGraph, device, false).Any(IsConnectionCable))
            {
                return;
            }

            var violation = new RuleConstraintViolation {Object = device, Rule = this};
            ConstraintViolations.Add(violation);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            // Returns whatever IterateDevices reports as the When result.
            return IterateDevices(d => "MobilePanel2nd" == d.DeviceTypeId);
        }
    }
}
