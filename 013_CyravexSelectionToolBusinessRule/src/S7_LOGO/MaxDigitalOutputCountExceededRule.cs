/*
 * Warns when the digital outputs counted for a LOGO device exceed their allowed maximum. The
 * counts come from CalculationService under the Limits.DigitalOutput and Limits.MaxDigitalOutput
 * keys, once a Cpu-group module is present. Unlike the input and analog rules, this rule is a
 * Warning and retracts nothing.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Rules.S7_LOGO
{
    public class MaxDigitalOutputCountExceededRule : BaseDeviceRuleS7Logo
    {
        public MaxDigitalOutputCountExceededRule()
        {
            RuleType = "Warning";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            if (!DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device).Any(mod => ProductService.IsMemberOfArticleGroup(mod.Mlfb, "Cpu")))
                return;

            var digitalOutputsAmount = CalculationService.CalculateValueWithUnit("Limits.DigitalOutput", device, deviceGraph);
            var maxDigitalOutputs = CalculationService.CalculateValueWithUnit("Limits.MaxDigitalOutput", device, deviceGraph);

            // The test is strictly greater, so equal counts pass. The warning lists the maximum
            // first and the count as an int second.
            if (digitalOutputsAmount > maxDigitalOutputs)
            {
                ConstraintViolations.Add(new RuleConstraintViolation()
                {
                    Object = device,
                    Rule = this,
                    InvolvedObjects = new object[] { maxDigitalOutputs, digitalOutputsAmount.AsInt() }
                });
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
