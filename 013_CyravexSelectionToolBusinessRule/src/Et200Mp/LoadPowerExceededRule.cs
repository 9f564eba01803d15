using System;
using System.Globalization;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Et200Mp.Auto;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Rules.Et200Mp
{
    /// <summary>
    /// This rule checks whether the given powermodule supports the load power 
    /// which is determined by this rule. This means that the determined load power is 
    /// above the technical limits of the selected powermodule 
    /// (technical limits are equivalent to power specifications of the considered module).
    /// </summary>
    /// <seealso cref="BaseDeviceRuleEt200Mp" />
    public class LoadPowerExceededRule : BaseDeviceRuleEt200Mp
    {
        public LoadPowerExceededRule()
        {
            RuleType = "Warning";
        }

        /// <summary>
        /// Runs once per ET200_MP device. Only the first module in the power-module article group
        /// is checked against the computed load current.
        /// </summary>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            var powerModule = deviceGraph.GetModulesPluggedInRacks(device)
                .FirstOrDefault(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "Powermodule"));

            // No power module means there is no limit to compare against, so no warning is raised.
            if (null == powerModule)
            {
                return;
            }

            // The computed value goes through ToString and is parsed with the invariant culture.
            // If the text does not parse, the check is skipped rather than reported.
            double currentMax;
            if (!double.TryParse(CalculationService.CalculateValueWithUnit("Limits.LoadPower.Current", device, deviceGraph).ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out currentMax))
            {
                return;
            }

            var maxCurrentPowerSupply = ProductService.GetArticlePropertyValue(powerModule.Mlfb, "MaxSumCurrent");

            // If the power module has no MaxSumCurrent property, there is nothing to compare, so
            // the rule stays silent.
            if (maxCurrentPowerSupply.IsNull)
            {
                return;
            }

            // A strict greater-than: a load exactly equal to the module maximum passes.
            if (currentMax > maxCurrentPowerSupply.AsDouble())
            {
                ConstraintViolations.Add(new RuleConstraintViolation{Object = device,Rule = this,InvolvedObjects = new object[] {maxCurrentPowerSupply, powerModule}});
            }
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "ET200_MP" == d.DeviceTypeId);
        }
    }
}
