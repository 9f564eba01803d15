/*
 * Rejects an S7_1500 device whose current module count exceeds its maximum, with both values
 * computed by the calculation service from Limits.ModuleCount entries. A null maximum skips the
 * check. On a violation, the device and its graph are retracted as facts.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Rules.S71500
{
    /// <summary>
    /// rule E-S-006
    /// </summary>
    public class MaxModulesExceededRule : BaseDeviceRuleS71500
    {
        public MaxModulesExceededRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            Device device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }

            ValueWithUnit currentModulCount = CalculationService.CalculateValueWithUnit("Limits.ModuleCount.Current", device, deviceGraph);
            ValueWithUnit maxModulCount = CalculationService.CalculateValueWithUnit("Limits.ModuleCount.Max", device, deviceGraph);

            // Only the maximum is checked for null before the comparison.
            if (maxModulCount.IsNull)
            {
                return;
            }

            // Strict comparison: 12 modules against a maximum of 12 pass, and 13 fail.
            if (currentModulCount > maxModulCount)
            {
                // The maximum is handed to the violation as an int.
                ConstraintViolations.Add(new RuleConstraintViolation 
                {
                    Object = device,
                    Rule = this,
                    InvolvedObjects = new object[] { maxModulCount.AsInt() } }
                );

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
            return (IterateDevices(d => "S7_1500" == d.DeviceTypeId));
        }
    }
}
