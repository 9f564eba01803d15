/*
 * Reports an error when an S7_400 device with two or more CPUs in its racks holds more modules
 * than the all-CPU maximum from the S7-400 calculation service. That maximum arrives directly as
 * an int, while the current count is parsed from the string form of a calculated value. On a
 * breach, the maximum is attached to the violation and the device and its graph are retracted.
 * When restricts the rule to S7_400 devices once the base conditions pass.
 */
namespace Cyravex.SelectionTool.Business.Rules.S7_400
{
    using Cyravex.Business.SelectionTool.Helper;
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Rule;
    using Cyravex.SelectionTool.Business.Calculation.Controller;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    /// <summary>
    /// MaxModuleCountMultiCpuErrorRule for S7400
    /// </summary>
    [Invariant("RULES>S7_400>MaxModuleCountMultiCpuError")]
    [Rule(DisplayName = "Max.Module.Count.MultiCpu.Error.DisplayName", Description = "Max.Module.Count.MultiCpu.Error.Description", IsDeflatable = true)]
    [LdmlSnippetTextAttribute(LdmlSnippetType.Rule, LdmlSnippetScope.Device, DeviceTypeId = "S7_400", TextId = "max.module.count.multiCPU.Error", SortOrderHint = 69)]
    public class MaxModuleCountMultiCpuErrorRule : BaseDeviceRuleS7400
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public MaxModuleCountMultiCpuErrorRule()
        {
            RuleType = "Error";
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Executed when a device inside the solution graph is found
        /// </summary>
        /// <param name="deviceGraph">The solution graph of the found device</param>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            Device device = GetDevice(deviceGraph);

            List<Module> cpuList = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(device, new List<string>{ "Cpu" }, deviceGraph, ProductService, false).ToList();

            // One CPU or none ends the check; the exactly-one case is tested by
            // MaxModuleCountExceededRule.
            if (cpuList.Count < 2)
            {
                return;
            }

            // The cast throws InvalidCastException unless CalculationService is a
            // CalculationServiceS7400. The int it returns is used as is, with no parse step.
            int maxModuleCount = ((CalculationServiceS7400)CalculationService).CalculateMaxModuleCountAllCpu(device, deviceGraph);

            int currentModuleCount;
            // A current count that does not parse as an integer under the invariant culture ends
            // the rule silently.
            if (!Int32.TryParse(CalculationService.CalculateValueWithUnit("Limits.ModuleCount.Current", device, deviceGraph).ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out currentModuleCount))
            {
                return;
            }

            // Example: a maximum of 30 and 31 modules record a violation carrying 30, while
            // exactly 30 passes.
            if (currentModuleCount > maxModuleCount)
            {
                ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this, InvolvedObjects = new object[] { maxModuleCount } });

                // Retraction follows the recorded violation on this branch only.
                FactLocator.Retract(device);
                FactLocator.Retract(deviceGraph);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The rules context.
        /// </summary>
        /// <returns>True whether the rules context can be applied</returns>
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            // Ordinal equality keeps the rule to devices whose type id is exactly S7_400.
            return IterateDevices(d => "S7_400" == d.DeviceTypeId);
        }
        #endregion
    }
}
