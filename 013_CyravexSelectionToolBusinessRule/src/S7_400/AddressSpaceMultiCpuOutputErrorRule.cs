/*
 * Reports an error on an S7_400 device with at least two CPUs in its racks when the output address
 * space in use is greater than the all-CPU output maximum. When lets the rule run only after the
 * base conditions pass, and only for devices of that type. OnDeviceSelected returns early for a
 * device with no plugged modules or fewer than two CPUs. Otherwise it compares the two calculated
 * values and, on a breach, records the maximum and retracts the device and its graph.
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
    /// AddressSpaceMultiCpuOutputErrorRule for S7400
    /// </summary>
    [Invariant("RULES>S7_400>MultiCpu_AdressSpaceOut_ErrorType")]
    [Rule(DisplayName = "AddressSpace.MultiCpu.Out.Error.DisplayName", Description = "AddressSpace.MultiCpu.Out.Error.Description", IsDeflatable = true)]
    [LdmlSnippetTextAttribute(LdmlSnippetType.Rule, LdmlSnippetScope.Device, DeviceTypeId = "S7_400", TextId = "addressSpace.multiCpu.out.error", SortOrderHint = 15)]
    public class AddressSpaceMultiCpuOutputErrorRule : BaseDeviceRuleS7400
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public AddressSpaceMultiCpuOutputErrorRule()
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
            
            // No modules in any rack means there is no output address space to test.
            if (!DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device).Any())
            {
                return;
            }

            List<Module> cpuList = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Cpu", deviceGraph, ProductService).ToList();

            // A single CPU or none stops here, so only multi-CPU devices reach the calculation.
            if (!cpuList.Any() || cpuList.Count < 2)
            {
                return;
            }

            if (DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device).Any())
            {
                ValueWithUnit addressSpaceOutput = CalculationService.CalculateValueWithUnit("Limits.AdressSpaceOut.Current", device, deviceGraph);
                // Throws InvalidCastException unless CalculationService is a
                // CalculationServiceS7400. The limit comes from
                // CalculateMaxAdressSpaceOutputAllCpu.
                ValueWithUnit addressSpaceOutputMaximum = ((CalculationServiceS7400)CalculationService).CalculateMaxAdressSpaceOutputAllCpu(device, deviceGraph);

                // Example: 2048 in use against a maximum of 1024 is reported; 1024 against 1024 is
                // not.
                if (addressSpaceOutput > addressSpaceOutputMaximum)
                {
                    ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this, InvolvedObjects = new object[] { addressSpaceOutputMaximum } });

                    // Unlike the output warning rule, this branch retracts the device and its
                    // graph after recording.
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
            if (!base.When())
            {
                return false;
            }

            // Only devices whose DeviceTypeId equals S7_400 exactly, by ordinal comparison, are
            // passed through.
            return IterateDevices(d => "S7_400" == d.DeviceTypeId);
        }

        #endregion
    }
}
