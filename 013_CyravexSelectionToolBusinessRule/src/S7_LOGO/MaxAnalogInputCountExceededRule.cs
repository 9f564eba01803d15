/*
 * Checks LOGO devices that carry a module in the "Cpu" article group. It compares the calculated
 * analog input count with the calculated maximum and adds an error violation when the count is
 * larger, then retracts the device and its graph. Any() over an empty module list returns false,
 * so a device with no modules leaves the method early without a separate empty check.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.S7_LOGO
{
    /// <summary>
    /// If the maximum possible count of inputs is exceeded, an error will be raised.
    /// </summary>
    public class MaxAnalogInputCountExceededRule : BaseDeviceRuleS7Logo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MaxAnalogInputCountExceededRule"/> class.
        /// </summary>
        public MaxAnalogInputCountExceededRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            var pluggedModules = deviceGraph.GetModulesPluggedInRacks(device);

            if (!pluggedModules.Any(mod => ProductService.IsMemberOfArticleGroup(mod.Mlfb, "Cpu"))) { return; }

            // Both values come from the LOGO calculation service and are compared with > directly,
            // without any int parsing.
            var analogInputCount = CalculationService.CalculateValueWithUnit("Limits.AnalogInput", device, deviceGraph);
            var maxAnalogInputCount = CalculationService.CalculateValueWithUnit("Limits.MaxAnalogInput", device, deviceGraph);

            if (analogInputCount > maxAnalogInputCount)
            {
                // Involved objects hold the maximum first and then the actual count, so a limit of
                // 8 with 10 inputs gives {8, 10}.
                ConstraintViolations.Add(new RuleConstraintViolation
                {
                    Object = device,
                    Rule = this,
                    InvolvedObjects = new object[] { maxAnalogInputCount.AsInt(), analogInputCount.AsInt() }
                });
                FactLocator.Retract(device);
                FactLocator.Retract(deviceGraph);
            }
        }

        public override bool When()
        {
            if (!base.When()) { return false; }

            return IterateDevices(d => "LOGO" == d.DeviceTypeId);
        }
    }
}
