using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.Rules;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.S7_400
{
    /// <summary>
    /// Error rule for devices that are not highly available: at most one central rack.
    /// </summary>
    public class MaxOneCentralRackRule : BaseDeviceRuleS7400
    {
        public MaxOneCentralRackRule()
        {
            RuleType = RuleTypes.Error;
        }

        /// <summary>
        ///     If a device without a cpu S7-400H contains more than one central rack, then generate a ConstraintViolation
        /// </summary>
        /// <param name="deviceGraph">Found device to test</param>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            // A missing property is parsed as "False", so such devices are treated as not highly
            // available and checked.
            bool.TryParse(device.Properties.GetKeyValue("HighlyAvailable.Cpu.S7_400H") as string ?? "False",
                out bool highlyAvailable);
            if (highlyAvailable) return;
            // Zero or one central rack passes; the high-availability rules handle up to two.
            if (DeviceHelper.GetRacks(deviceGraph, device).Count(ra => ra.RackType == "Central") <= 1) return;
            ConstraintViolations.Add(new RuleConstraintViolation {Object = device, Rule = this});
            FactLocator.Retract(device);
            FactLocator.Retract(deviceGraph);
        }

        /// <summary>
        ///     Defines whether this rule is checked or not
        /// </summary>
        /// <returns>True if enabled, False if not</returns>
        public override bool When()
        {
            if (!base.When())
                return false;
            return IterateDevices(d => "S7_400" == d.DeviceTypeId);
        }
    }
}
