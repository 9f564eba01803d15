/*
 * Reports an error when an S7_400 device with exactly one CPU in its racks holds more modules than
 * its calculated module-count maximum. Both counts come from CalculationService as calculated
 * values and are parsed to integers. A parse failure or a maximum of zero ends the check without a
 * result. On a breach, the maximum is attached to the violation and the device and its graph are
 * retracted. When lets the rule run only after the base conditions pass, and only for S7_400
 * devices.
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
    /// MaxModuleCountExceededRule for S7400
    /// </summary>
    [Invariant("RULES>S7_400>Max_Module_Count_Exceeded_ErrorType")]
    [Rule(DisplayName = "Max.Module.Count.Exceeded.Error.DisplayName", Description = "Max.Module.Count.Exceeded.Error.Description", IsFact = true)]
    [LdmlSnippetTextAttribute(LdmlSnippetType.Rule, LdmlSnippetScope.Device, DeviceTypeId = "S7_400", TextId = "rack.with.Im4613.no.powerSupply", SortOrderHint = 68)]
    public class MaxModuleCountExceededRule : BaseDeviceRuleS7400
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public MaxModuleCountExceededRule()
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

            // ToList materializes the CPU query once, so Count below does not run it again.
            List<Module> cpuList = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(device, new List<string>{ "Cpu" }, deviceGraph, ProductService, false).ToList();

            // Only exactly one CPU goes through the count check. Zero CPUs, or two and more, skip
            // this rule.
            if (cpuList.Count != 1)
            {
                return;
            }

            int maxModuleCount;
            // The maximum is read through its string form under the invariant culture; text that
            // is not an integer stops the rule.
            if (!Int32.TryParse(CalculationService.CalculateValueWithUnit("Limits.ModuleCount.Max", device, deviceGraph).ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out maxModuleCount))
            {
                return;
            }

            // A maximum of zero is never compared, so a zero from the calculation disables the
            // check instead of flagging every module.
            if (maxModuleCount == 0)
            {
                return;
            }

            int currentModuleCount;
            // The current count is parsed the same way as the maximum; on failure the rule returns
            // with nothing recorded.
            if (!Int32.TryParse(CalculationService.CalculateValueWithUnit("Limits.ModuleCount.Current", device, deviceGraph).ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out currentModuleCount))
            {
                return;
            }

            // Example: a maximum of 18 and a current count of 19 record one violation carrying 18,
            // while a count of 18 passes.
            if (currentModuleCount > maxModuleCount)
            {
                // The involved object is the parsed int maximum, not a ValueWithUnit.
                ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this, InvolvedObjects = new object[] { maxModuleCount } });

                // The device and its graph are retracted only after the violation has been added.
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

            // Only the exact type id S7_400 matches, by ordinal comparison.
            return IterateDevices(d => "S7_400" == d.DeviceTypeId);
        }
        #endregion
    }
}
