/*
 * Warning rule that flags an S7_400 device which has racks but none with RackType "Central".
 * Nothing is retracted, so later rules still see the device.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.S7_400
{
    public class NoCentralRackRule : BaseDeviceRuleS7400
    {
        public NoCentralRackRule()
        {
            RuleType = "Warning";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            var racks = DeviceHelper.GetRacks(deviceGraph, device).ToList();

            // A device with no racks produces no warning here.
            if (!racks.Any())
                return;

            if (racks.Count(ra => ra.RackType == "Central") >= 1)
                return;

            ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this });
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "S7_400" == d.DeviceTypeId);
        }
    }
}
