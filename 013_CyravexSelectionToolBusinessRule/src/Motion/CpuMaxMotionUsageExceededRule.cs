/*
 * Reports an error for a motion-enabled S7_1500, ET200_SP or ET200_PRO device when its CPU either
 * exceeds the motion credit system or does not fulfil the cam disc usage check. After adding the
 * violation, which carries the device name, it retracts the device and its graph.
 */
using System;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Calculation;
using Cyravex.SelectionTool.Business.Calculation.Motion;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.Motion
{
	/// <summary>
	/// Fail if the max. motion usage is above the thresholds.
	/// </summary>
	public class CpuMaxMotionUsageExceededRule : BaseDeviceRule
	{
		/// <summary>
		/// Main constructor.
		/// </summary>
		public CpuMaxMotionUsageExceededRule()
		{
			RuleType = "Error";
		}

		/// <summary>
		/// Registers devices that match to this rule.
		/// </summary>
		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			Device deviceE = GetDevice(deviceGraph);

			if (! MotionCalculationHelper.IsMotionEnabled(deviceE))
			{
				return;
			}

			// The CPU article number is looked up through the SolutionGraph property, while the
			// device itself comes from deviceGraph.
			var cpu = CalculationHelper.GetCpuMlfb(deviceE, SolutionGraph, ProductService);
			// Without a CPU article number neither motion check can run, so the device is skipped.
			if (string.IsNullOrEmpty(cpu))
			{
				return;
			}

			// Both checks are evaluated before they are combined. Either one alone is enough to
			// raise the error.
			var cpuCreditExceeded = MotionCalculationHelper.IsCpuMotionCreditSystemExceeded(ProductService, deviceE, cpu);
			var camDiscLimitExceeded = MotionCalculationHelper.IsCamDiscUsageNotFulfilled(ProductService, deviceE, cpu);

			if (cpuCreditExceeded || camDiscLimitExceeded)
			{
				ConstraintViolations.Add(new RuleConstraintViolation
				{
					Object = deviceE,
					Rule = this,
					InvolvedObjects = new object[]
					{
						deviceE.Name
					}
				});
				FactLocator.Retract(deviceE);
				FactLocator.Retract(deviceGraph);
			}
		}

		/// <summary>
		/// IRule implementation.
		/// </summary>
		public override Boolean When()
		{
			if (!base.When())
			{
				return false;
			}

			return IterateDevices(D => D.DeviceTypeId == "S7_1500" || D.DeviceTypeId == "ET200_SP" || D.DeviceTypeId == "ET200_PRO");
		}
	}
}
