using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.Rules;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.S7_400
{
    /// <summary>
    /// Error rule for highly available devices: at most two central racks, and at most one of them
    /// from the RackUr2h group.
    /// </summary>
    public class HighMoreThanTwoCentralRacksRule : BaseDeviceRuleS7400
    {
        public HighMoreThanTwoCentralRacksRule()
        {
            RuleType = RuleTypes.Error;
        }

        /// <summary>
        ///     If a device containing more than two racks for a cpu S7-400H, then generate a ConstraintViolation
        /// </summary>
        /// <param name="deviceGraph">Found device to test</param>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            bool highlyAvailable;
            // A missing or non-boolean property leaves highlyAvailable false, so the rule is
            // skipped.
            bool.TryParse(device.Properties.GetKeyValue("HighlyAvailable.Cpu.S7_400H") as string, out highlyAvailable);
            if (!highlyAvailable) return;
            var racks = DeviceHelper.GetRacks(deviceGraph, device).Where(ra => ra.RackType == "Central").ToList();
            if (racks.Count < 1) return;
            // Two RackUr2h racks fail even though two central racks are otherwise allowed; three
            // or more central racks always fail.
            if (racks.Count(rack => ProductService.IsMemberOfArticleGroup(rack.Mlfb, "RackUr2h")) > 1 ||
                racks.Count > 2)
            {
                ConstraintViolations.Add(new RuleConstraintViolation {Object = device, Rule = this});
                // The device and its graph are retracted after the violation, so later rules no
                // longer see them.
                FactLocator.Retract(device);
                FactLocator.Retract(deviceGraph);
            }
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
