/*
 * Flags an error when the analog outputs counted for a LOGO device exceed the maximum allowed for
 * it. CalculationService supplies both figures through the Limits.AnalogOutput and
 * Limits.MaxAnalogOutput keys. The check runs only when a Cpu-group module is plugged into the
 * device's racks. When gates the rule with base.When and a LOGO device-type filter.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Rules.S7_LOGO
{
    public class MaxAnalogOutputCountExceededRule : BaseDeviceRuleS7Logo
    {
        public MaxAnalogOutputCountExceededRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            if (!DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device).Any(mod => ProductService.IsMemberOfArticleGroup(mod.Mlfb, "Cpu")))
                return;

            var amountOfAnalogOutputsOfSolution = CalculationService.CalculateValueWithUnit("Limits.AnalogOutput", device,deviceGraph);
            var maxAnalogOutputAmount = CalculationService.CalculateValueWithUnit("Limits.MaxAnalogOutput", device,deviceGraph);

            // The test is strictly greater: with a maximum of 8, a count of 8 passes and 9 fails.
            // InvolvedObjects holds the maximum first and the count as an int second, and then the
            // device and its graph are retracted.
            if (amountOfAnalogOutputsOfSolution > maxAnalogOutputAmount)
            {
                ConstraintViolations.Add(new RuleConstraintViolation()
                {
                    Object = device,
                    Rule = this,
                    InvolvedObjects = new object[] { maxAnalogOutputAmount, amountOfAnalogOutputsOfSolution.AsInt() }
                });

                FactLocator.Retract(device);
                FactLocator.Retract(deviceGraph);
            }
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "LOGO" == d.DeviceTypeId);
        }
    }
}
