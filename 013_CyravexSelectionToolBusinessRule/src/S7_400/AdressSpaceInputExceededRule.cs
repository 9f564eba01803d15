/*
 * Raises an error when an S7-400 device with exactly one plugged CPU uses more input address space
 * than its calculated maximum. Both "Limits.AdressSpaceIn.Current" and "Limits.AdressSpaceIn.Max"
 * are taken as text and parsed to ints. If either fails to parse, the rule passes. On a violation
 * it records the maximum as the involved object and retracts both the device and its graph through
 * FactLocator.
 */
using System.Globalization;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.S7_400
{
    public class AdressSpaceInputExceededRule : BaseDeviceRuleS7400
    {
        public AdressSpaceInputExceededRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            var pluggedModulesInDevice = deviceGraph.GetModulesPluggedInRacks(device);

            if (!pluggedModulesInDevice.Any())
                return;
            
            var cpus = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Cpu", deviceGraph, ProductService).ToList();

            // Only a device with exactly one CPU is checked here. Devices with several CPUs are
            // covered by the multi-CPU warning rule.
            if (!cpus.Any() || cpus.Count > 1)
                return;

            var valueCurrent =
                CalculationService.CalculateValueWithUnit("Limits.AdressSpaceIn.Current", device, deviceGraph);

            int input;
            if (!int.TryParse(valueCurrent.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out input))
                return;

            var valueMax = CalculationService.CalculateValueWithUnit("Limits.AdressSpaceIn.Max", device, deviceGraph);

            int max;
            if (!int.TryParse(valueMax.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out max))
                return;

            // The comparison is strict, so using exactly the maximum is allowed. For example,
            // current 4096 with max 4096 passes, while 4097 fails.
            if (input > max)
            {
                ConstraintViolations.Add(new RuleConstraintViolation
                {
                    Object = device,
                    Rule = this,
                    InvolvedObjects = new object[] { max }
                });
                // Retraction happens only after the violation is recorded, and only on failure.
                FactLocator.Retract(device);
                FactLocator.Retract(deviceGraph);
            }
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "S7_400" == d.DeviceTypeId);
        }
    }
}
