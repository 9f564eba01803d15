/*
 * Raises a warning, not an error, when the digital output count calculated for a LOGO8 device is
 * above the calculated maximum. The check runs only when a Cpu-group module is plugged into the
 * device's racks. It records the maximum and the actual count for the message. Unlike the input
 * and analog rules, it retracts neither the device nor its graph.
 */
using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.S7_LOGO8
{
    public class MaxDigitalOutputCountExceededRule : BaseDeviceRuleS7Logo8
    {
        public MaxDigitalOutputCountExceededRule()
        {
            RuleType = "Warning";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            Device device = GetDevice(deviceGraph);

            if (!deviceGraph.GetModulesPluggedInRacks(device).Any(mod => ProductService.IsMemberOfArticleGroup(mod.Mlfb, "Cpu")))
                return;

            var digitalOutput = CalculationService.CalculateValueWithUnit("Limits.DigitalOutput", device, deviceGraph);
            var maxDigitalOutput = CalculationService.CalculateValueWithUnit("Limits.MaxDigitalOutput", device, deviceGraph);

            // The operands are written in the reverse order, but the test is the same: the message
            // appears only when the actual count is strictly greater than the maximum.
            if (maxDigitalOutput < digitalOutput)
            {
                // Maximale Anzahl digitaler Ausgänge an Logikmodul überschritten
                ConstraintViolations.Add(new RuleConstraintViolation
                {
                    Object = device,
                    Rule = this,
                    InvolvedObjects = new object[] { maxDigitalOutput.AsInt(), digitalOutput.AsInt() },
                });
            }
        }

        public override bool When()
        {
            if (!base.When())
                return false;
            return IterateDevices(d => "LOGO8" == d.DeviceTypeId);                      // Rule is only matching for devices with DeviceTypeId LOGO8
        }
    }
}
