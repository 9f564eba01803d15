/*
 * Reports an error on an S7_400 device that has two or more CPUs plugged into its racks when its
 * current input address space is greater than the maximum computed across all CPUs. When lets the
 * rule run only if the base conditions hold, and only for devices of that type. OnDeviceSelected
 * checks one device graph at a time. On a breach it records a violation that carries the maximum,
 * then retracts the device and its graph.
 */
namespace Cyravex.SelectionTool.Business.Rules.S7_400
{
    using Cyravex.Business.SelectionTool.Helper;
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Rule;
    using Cyravex.SelectionTool.Business.Calculation.Controller;
    using Cyravex.Units;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// AddressSpaceMultiCpuInputErrorRule for S7400
    /// </summary>
    [Invariant("RULES>S7_400>MultiCpu_AdressSpaceIn_ErrorType")]
    [Rule(DisplayName = "AddressSpace.MultiCpu.Input.Error.DisplayName", Description = "AddressSpace.MultiCpu.Input.Error.Description", IsDeflatable = true)]
    [LdmlSnippetTextAttribute(LdmlSnippetType.Rule, LdmlSnippetScope.Device, DeviceTypeId = "S7_400", TextId = "addressSpace.multiCpu.input.error", SortOrderHint = 14)]
    public class AddressSpaceMultiCpuInputErrorRule : BaseDeviceRuleS7400
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public AddressSpaceMultiCpuInputErrorRule()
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
            
            // A device with no modules in its racks has nothing to check, so the CPU lookup is
            // skipped.
            if (!DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device).Any())
            {
                return;
            }

            List<Module> cpuList = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Cpu", deviceGraph, ProductService).ToList();

            // Fewer than two CPUs, including none, ends the check without a violation.
            if (!cpuList.Any() || cpuList.Count < 2)
            {
                return;
            }

            if (DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device).Any())
            {
                ValueWithUnit addressSpaceInput = CalculationService.CalculateValueWithUnit("Limits.AdressSpaceIn.Current", device, deviceGraph);
                // The cast requires CalculationService to be a CalculationServiceS7400; any other
                // type throws InvalidCastException here.
                ValueWithUnit addressSpaceInputMaximum = ((CalculationServiceS7400)CalculationService).CalculateMaxAdressSpaceInputAllCpuMax(device, deviceGraph);

                // Uses the ValueWithUnit greater-than comparison. A current value of 1536 against
                // a maximum of 1024 records a violation, while a current value equal to the
                // maximum passes.
                if (addressSpaceInput > addressSpaceInputMaximum)
                {
                    ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this, InvolvedObjects = new object[] { addressSpaceInputMaximum } });

                    // Retraction happens only on this exceeded branch and only after the violation
                    // has been added.
                    FactLocator.Retract(device);
                    FactLocator.Retract(deviceGraph);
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
            // If the base conditions fail, IterateDevices is never reached.
            if (!base.When())
            {
                return false;
            }

            // String == is an ordinal comparison, so only the exact type id S7_400 matches.
            return IterateDevices(d => "S7_400" == d.DeviceTypeId);
        }

        #endregion
    }
}
