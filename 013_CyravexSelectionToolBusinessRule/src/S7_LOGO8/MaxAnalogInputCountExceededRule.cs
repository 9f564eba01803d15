/*
 * Reports an error when the analog input count calculated for a LOGO8 device exceeds the
 * calculated maximum. The check runs only when a Cpu-group module is plugged into the device's
 * racks. Both limits are read as integers from the LOGO8 calculation service. A violation carries
 * the maximum and the actual count, in that order, and retracts the device and its graph.
 */
using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.S7_LOGO8
{
    public class MaxAnalogInputCountExceededRule : BaseDeviceRuleS7Logo8
    {
        public MaxAnalogInputCountExceededRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            Device device = GetDevice(deviceGraph);

            // Without a Cpu-group module there is no logic module to size against, so nothing is
            // checked.
            if (!deviceGraph.GetModulesPluggedInRacks(device).Any(mod => ProductService.IsMemberOfArticleGroup(mod.Mlfb, "Cpu")))
                return;

            int allAnalogInputs = CalculationService.CalculateValueWithUnit("Limits.AnalogInput", device, deviceGraph).AsInt();
            int maxAnalogInput = CalculationService.CalculateValueWithUnit("Limits.MaxAnalogInput", device, deviceGraph).AsInt();

            // For example, 9 inputs against a maximum of 8 raises the error with {8, 9}. A count
            // of exactly 8 passes.
            if (allAnalogInputs > maxAnalogInput)
            {
                // Maximale Anzahl analoger Eingänge an Logikmodul überschritten
                ConstraintViolations.Add(new RuleConstraintViolation
                {
                    Object = device,
                    Rule = this,
                    InvolvedObjects = new object[] { maxAnalogInput, allAnalogInputs },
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
