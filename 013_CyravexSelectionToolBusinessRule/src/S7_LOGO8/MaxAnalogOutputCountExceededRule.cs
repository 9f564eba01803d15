/*
 * Reports an error when the analog output count calculated for a LOGO8 device exceeds the
 * calculated maximum. The check runs only when a Cpu-group module is plugged into the device's
 * racks. A violation lists the maximum and the actual count as integers, and retracts the device
 * and its graph.
 */
using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.S7_LOGO8
{
    public class MaxAnalogOutputCountExceededRule : BaseDeviceRuleS7Logo8
    {
        public MaxAnalogOutputCountExceededRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            Device device = GetDevice(deviceGraph);
            if (!deviceGraph.GetModulesPluggedInRacks(device).Any(mod => ProductService.IsMemberOfArticleGroup(mod.Mlfb, "Cpu")))
                return;

            var analogOutputs = CalculationService.CalculateValueWithUnit("Limits.AnalogOutput", device, deviceGraph);
            var maxAnalogOutput = CalculationService.CalculateValueWithUnit("Limits.MaxAnalogOutput", device, deviceGraph);

            // The two calculated values are compared directly with their type's greater-than
            // operator. They are converted to int only to build the message arguments.
            if (analogOutputs > maxAnalogOutput)
            {
                // Maximale Anzahl analoger Ausgänge an Logikmodul überschritten
                ConstraintViolations.Add(new RuleConstraintViolation
                {
                    Object = device,
                    Rule = this,
                    InvolvedObjects = new object[] { maxAnalogOutput.AsInt(), analogOutputs.AsInt() },
                });
                // The device and its graph are retracted only when the limit is exceeded. A device
                // within its limits stays in place.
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
