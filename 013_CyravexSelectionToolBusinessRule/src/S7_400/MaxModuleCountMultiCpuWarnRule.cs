/*
 * Warns when an S7_400 device with two or more CPUs in its racks holds more modules than the limit
 * from CalculateMaxModuleCountLessCpu. The limit is a ValueWithUnit reduced to an int with AsInt,
 * and the current count is parsed from text. A breach only records a violation carrying the limit;
 * no retraction follows. When restricts the rule to S7_400 devices once the base conditions pass.
 */
namespace Cyravex.SelectionTool.Business.Rules.S7_400
{
    using Cyravex.Business.SelectionTool.Helper;
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Rule;
    using Cyravex.SelectionTool.Business.Calculation.Controller;
    using Cyravex.Units;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    /// <summary>
    /// MaxModuleCountMultiCpuWarnRule for S7400
    /// </summary>
    [Invariant("RULES>S7_400>MaxModuleCountMultCpuWarningType")]
    [Rule(DisplayName = "Max.Module.Count.MultiCpu.Warn.DisplayName", Description = "Max.Module.Count.MultiCpu.Warn.Description", IsFact = true)]
    [LdmlSnippetTextAttribute(LdmlSnippetType.Rule, LdmlSnippetScope.Device, DeviceTypeId = "S7_400", TextId = "max.module.count.multiCPU.Warn", SortOrderHint = 70)]
    public class MaxModuleCountMultiCpuWarnRule : BaseDeviceRuleS7400
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public MaxModuleCountMultiCpuWarnRule()
        {
            RuleType = "Warning";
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

            // Only the CPU count is kept; the list itself is discarded after counting.
            int amountCpus = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(device, new List<string> { "Cpu" }, deviceGraph, ProductService, false).ToList().Count;

            // A single CPU or none ends the check without a warning.
            if (amountCpus < 2)
            {
                return;
            }

            // The cast requires CalculationService to be a CalculationServiceS7400, otherwise
            // InvalidCastException is thrown.
            ValueWithUnit maxModuleCountLessCpus = ((CalculationServiceS7400)CalculationService).CalculateMaxModuleCountLessCpu(device, deviceGraph);

            int currentModuleCount;
            // A current count that cannot be parsed as an integer under the invariant culture ends
            // the rule quietly.
            if (!Int32.TryParse(CalculationService.CalculateValueWithUnit("Limits.ModuleCount.Current", device, deviceGraph).ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out currentModuleCount))
            {
                return;
            }

            // Example: a limit of 24 and 25 modules raise the warning, while 24 modules do not.
            if (currentModuleCount > maxModuleCountLessCpus.AsInt())
            {
                // The limit is attached as the original ValueWithUnit, not as the int it was
                // compared as.
                ConstraintViolations.Add(new RuleConstraintViolation(device, this) { InvolvedObjects = new object[] { maxModuleCountLessCpus } });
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

            return IterateDevices(d => "S7_400" == d.DeviceTypeId);
        }
        #endregion
    }
}
