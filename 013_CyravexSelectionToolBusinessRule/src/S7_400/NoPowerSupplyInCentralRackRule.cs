using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.Rules;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.S7_400
{
    /// <summary>
    /// Warning when any central rack holds no PowerSupply module.
    /// </summary>
    public class NoPowerSupplyInCentralRackRule : BaseDeviceRuleS7400
    {
        public NoPowerSupplyInCentralRackRule()
        {
            RuleType = RuleTypes.Warning;
        }

        /// <summary>
        ///     When the central racks contain no power supply, then generate a ConstraintViolation
        /// </summary>
        /// <param name="deviceGraph">Found device to test</param>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            // Returns only when every central rack has at least one power supply; a device with no
            // central racks never warns here.
            if (
                !DeviceHelper.GetRacks(deviceGraph, device).Where(rack => rack.RackType == "Central").Any(
                    rack =>
                        RackHelper.GetPluggedModules(deviceGraph, rack)
                            .Count(mod => ProductService.IsMemberOfArticleGroup(mod.Mlfb, "PowerSupply")) <
                        1))
                return;
            ConstraintViolations.Add(new RuleConstraintViolation {Object = device, Rule = this});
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
