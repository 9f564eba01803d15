/*
 * Reports an error when the digital input count calculated for a LOGO8 device is above the
 * calculated maximum. The check runs only when a Cpu-group module is plugged into the device's
 * racks. The two values are compared as calculated. A violation passes the maximum and the actual
 * count, converted to int, and retracts the device and its graph.
 */
using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.S7_LOGO8
{
    public class MaxDigitalInputCountExceededRule : BaseDeviceRuleS7Logo8
    {
        public MaxDigitalInputCountExceededRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            Device device = GetDevice(deviceGraph);

            if (!deviceGraph.GetModulesPluggedInRacks(device).Any(mod => ProductService.IsMemberOfArticleGroup(mod.Mlfb, "Cpu")))
                return;

            var digitalInput = CalculationService.CalculateValueWithUnit("Limits.DigitalInput", device, deviceGraph);
            var maxDigitalInput = CalculationService.CalculateValueWithUnit("Limits.MaxDigitalInput", device, deviceGraph);

            // For example, 26 inputs against a maximum of 24 raises the error with {24, 26}. A
            // count of exactly 24 passes.
            if (digitalInput > maxDigitalInput)
            {
                // Maximale Anzahl digitaler Eingänge an Logikmodul überschritten
                ConstraintViolations.Add(new RuleConstraintViolation
                {
                    Object = device,
                    Rule = this,
                    InvolvedObjects = new object[] { maxDigitalInput.AsInt(), digitalInput.AsInt() },
                });
                FactLocator.Retract(device);
                FactLocator.Retract(deviceGraph);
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
