/*
 * Records an error violation for each ET200_ECOPN device whose graph holds more than one rack,
 * naming the device and its rack count; it runs only after the ET200_ECOPN auto rules have passed.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200_ECOPN
{
    /// <summary>
    /// Reports an error for an ET200_ECOPN device with more than one rack; the station is a single
    /// block.
    /// </summary>
    public class OnlyOneRackRule : BaseDeviceRuleEt200EcoPn
    {
        public OnlyOneRackRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            // A graph without a device gives no finding.
            if (null == device)
            {
                return;
            }

            var rackCount = deviceGraph.GetRacks(device).Count();
            // Zero or one rack passes; two racks add one violation with involved objects of name
            // and 2.
            if (rackCount > 1)
            {
                ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this, InvolvedObjects = new object[] { device.Name, rackCount } });
            }
        }

        public override bool When()
        {
            // The && short-circuit means devices are only visited once the inherited gate on the
            // passed fact of the auto rules holds.
            return base.When() && IterateDevices(d => "ET200_ECOPN" == d.DeviceTypeId);
        }
    }
}
