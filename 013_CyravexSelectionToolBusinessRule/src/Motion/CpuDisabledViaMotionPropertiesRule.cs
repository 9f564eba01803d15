/*
 * Reports an error when the motion status calculated for the device's CPU is Disabled or
 * Undefined. It first resolves the CPU article number and the motion status through the
 * calculation helpers. When it fires, it attaches the 75 % maximum and the calculated motion load
 * as display strings for the message, then retracts the device and its graph from the fact
 * locator.
 */
using System;
using Cyravex.Business.SelectionTool.Model;
using static Cyravex.Business.SelectionTool.Model.ArticleProperties.Values;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Calculation;
using Cyravex.SelectionTool.Business.Calculation.Motion;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Rules.Motion
{
	/// <summary>
	/// Fail if the CPU is disabled via motion property.
	/// </summary>
	public class CpuDisabledViaMotionPropertiesRule : BaseDeviceRule
	{
		/// <summary>
		/// Main constructor.
		/// </summary>
		public CpuDisabledViaMotionPropertiesRule()
		{
			RuleType = "Error";
		}

		/// <summary>
		/// Registers devices that match to this rule.
		/// </summary>
		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			Device deviceE = GetDevice(deviceGraph);

			var productService = FactLocator.ResolveGlobal<IProductService>();

			var cpu = CalculationHelper.GetCpuMlfb(deviceE, deviceGraph, productService);
			var motionStatus = MotionCalculationHelper.CalculateMotionStatus(productService, deviceE, cpu);

			// Every other status means motion is usable, so no error is raised.
			if (motionStatus != MotionPerformance.Disabled && motionStatus != MotionPerformance.Undefined)
			{
				return;
			}

			var motionLoad = MotionCalculationHelper.CalculateMotionCpuLoad(productService, deviceE, cpu);

			// The limit is rounded to whole percent and the actual load to one decimal place, for
			// example 75 and 82.4.
			var maxMotionLoad = MaxCpuMotionLoad.AsUnit(Unit.Percent).Round(0).AsDisplayValue().ToString();
			var motionLoadInPercent = motionLoad.AsUnit(Unit.Percent).Round(1).AsDisplayValue().ToString();

			ConstraintViolations.Add(new RuleConstraintViolation
			{
				Object = deviceE,
				Rule = this,
				InvolvedObjects = new object[]
				{
					maxMotionLoad,
					motionLoadInPercent
				}
			});
			// Retracting the device and its graph removes them from the facts after the error is
			// recorded.
			FactLocator.Retract(deviceE);
			FactLocator.Retract(deviceGraph);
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

		/// <summary>
		/// The limit is only shown in the message. No comparison against it is made here.
		/// </summary>
		private static readonly ValueWithUnit MaxCpuMotionLoad = ValueWithUnit.Create(75.0, Unit.Percent);
	}
}
