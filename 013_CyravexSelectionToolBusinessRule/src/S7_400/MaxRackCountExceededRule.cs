/*
 * Error rule that flags an S7_400 device with more than 22 racks. The limit 22 is passed as the
 * involved object for the message, and the device and its graph are retracted from the facts.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.S7_400
{
    public class MaxRackCountExceededRule : BaseDeviceRuleS7400
    {
        public MaxRackCountExceededRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            // Exactly 22 racks still passes.
            if (DeviceHelper.GetRacks(deviceGraph, device).Count() <= 22)
                return;

            ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this, InvolvedObjects = new object[] { 22 } });

            FactLocator.Retract(device);
            FactLocator.Retract(deviceGraph);
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "S7_400" == d.DeviceTypeId);
        }
    }
}
