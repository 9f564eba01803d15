/*
 * Warns about an S7_400 device with two or more CPUs in its racks when its current output address
 * space is greater than the limit returned by CalculateMaxAdressSpaceOutputLessCpu. The current
 * value is read as text, parsed to an integer and rebuilt in the limit's unit, so both sides of
 * the comparison share one unit. A breach only records a violation carrying the limit; nothing is
 * retracted. When lets the rule run only after the base conditions pass, and only for S7_400
 * devices.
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
    /// AddressSpaceMultiCpuOutputWarnRule for S7400
    /// </summary>
    [Invariant("RULES>S7_400>MultiCpu_AdressSpaceOut_WarnType")]
    [Rule(DisplayName = "AddressSpace.MultiCpu.Out.Warn.DisplayName", Description = "AddressSpace.MultiCpu.Out.Warn.Description", IsFact = true)]
    [LdmlSnippetTextAttribute(LdmlSnippetType.Rule, LdmlSnippetScope.Device, DeviceTypeId = "S7_400", TextId = "addressSpace.multiCpu.out.warning", SortOrderHint = 16)]
    public class AddressSpaceMultiCpuOutputWarnRule : BaseDeviceRuleS7400
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public AddressSpaceMultiCpuOutputWarnRule()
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
            
            // Returns early for a device with nothing plugged into its racks.
            if (!DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device).Any())
            {
                return;
            }

            List<Module> cpuList = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Cpu", deviceGraph, ProductService).ToList();

            // Fewer than two CPUs ends the check without a warning.
            if (!cpuList.Any() || cpuList.Count < 2)
            {
                return;
            }

            if (DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device).Any())
            {
                int addressSpaceOutputCurrent;
                // Parses the calculated value's string form with NumberStyles.Any under the
                // invariant culture, so text such as "1,024" reads as 1024. Text that is not an
                // integer ends the rule silently.
                if (!Int32.TryParse(CalculationService.CalculateValueWithUnit("Limits.AdressSpaceOut.Current", device, deviceGraph).ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out addressSpaceOutputCurrent))
                {
                    return;
                }

                // Requires CalculationService to be a CalculationServiceS7400, or the cast throws
                // InvalidCastException.
                ValueWithUnit addressSpaceOutputLimitationValue = ((CalculationServiceS7400)CalculationService).CalculateMaxAdressSpaceOutputLessCpu(device, deviceGraph);

                // A null limit leaves nothing to compare against, so no warning is raised.
                if (addressSpaceOutputLimitationValue.IsNull)
                {
                    return;
                }

                // Putting the parsed integer into the limit's own Unit keeps the comparison within
                // one unit. For example, 900 in use against a limit of 768 raises the warning.
                ValueWithUnit addressSpaceOutputCurrentValueWithUnit = ValueWithUnit.Create(addressSpaceOutputCurrent, addressSpaceOutputLimitationValue.Unit);

                if (addressSpaceOutputCurrentValueWithUnit > addressSpaceOutputLimitationValue)
                {
                    // Only the violation is recorded; the device and its graph stay in place.
                    ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this, InvolvedObjects = new object[] { addressSpaceOutputLimitationValue } });
                }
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

            // Ordinal string equality limits the rule to the exact type id S7_400.
            return IterateDevices(d => "S7_400" == d.DeviceTypeId);
        }

        #endregion
    }
}
