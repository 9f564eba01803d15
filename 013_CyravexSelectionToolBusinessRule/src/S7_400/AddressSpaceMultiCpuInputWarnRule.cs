/*
 * Warns when an S7-400 device with two or more CPUs plugged into its racks uses more input address
 * space than allowed. The current value comes from the "Limits.AdressSpaceIn.Current" calculation.
 * The maximum comes from the S7-400 calculation service's CalculateMaxAdressSpaceInputLessCpu. The
 * rule passes silently when nothing is plugged, fewer than two CPUs are found, the current value
 * does not parse as an int, or the maximum is null. Unlike the error rules in this folder, a
 * violation here does not retract the device or graph.
 */
using System;
using System.Globalization;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.Facts;
using Cyravex.SelectionTool.Business.Rules.S7_400.Auto;
using Cyravex.SelectionTool.Business.Calculation.Controller;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Rules.S7_400
{
	public class AddressSpaceMultiCpuInputWarnRule : BaseDeviceRuleS7400
	{
		public AddressSpaceMultiCpuInputWarnRule()
		{
			RuleType = "Warning";
		}

		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            if (!deviceGraph.GetModulesPluggedInRacks(device).Any())
                return;

            var cpu = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Cpu", deviceGraph, ProductService).ToList();

            // Zero or one CPU ends the check here. The single-CPU case is handled by
            // AdressSpaceInputExceededRule, which in turn skips devices with more than one CPU.
            if (!cpu.Any() || cpu.Count < 2)
                return;

            if (!deviceGraph.GetModulesPluggedInRacks(device).Any())
                return;

            int input;
            // The calculated value is turned into text and parsed with the invariant culture. Text
            // that is not a whole number makes the rule pass rather than fail.
            if (
                !int.TryParse(
                    CalculationService.CalculateValueWithUnit("Limits.AdressSpaceIn.Current", device, deviceGraph).ToString(),
                    NumberStyles.Any, CultureInfo.InvariantCulture,
                    out input))
                return;

            // The cast needs the service built in BaseDeviceRuleS7400 to be a
            // CalculationServiceS7400. Any other type throws InvalidCastException.
            ValueWithUnit max = ((CalculationServiceS7400)CalculationService).CalculateMaxAdressSpaceInputLessCpu(device, deviceGraph);

            if (max.IsNull)
                return;

			// The parsed input is given max's unit so both sides compare in the same unit. For
			// example, input 5000 against a max of 4096 adds a violation, while 4096 against 4096
			// does not.
			if (ValueWithUnit.Create(input, max.Unit) > max)
			{
				ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this, InvolvedObjects = new object[] { max } });
            }
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "S7_400" == d.DeviceTypeId);
        }

	}
}
