using System;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Calculation;
using Cyravex.SelectionTool.Business.Calculation.Motion;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Rules.Motion
{
	/// <summary>
	/// Fail if the motion load is > 75 % and the CPU does not support disabling due to overload for motion.
	/// </summary>
	public class CpuNotDisabledByOverloadWarningRule : BaseDeviceRule
	{
		/// <summary>
		/// Main constructor.
		/// </summary>
		public CpuNotDisabledByOverloadWarningRule()
		{
			RuleType = "Warning";
		}

		/// <summary>
		/// Registers devices that match to this rule.
		/// </summary>
		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			Device deviceE = GetDevice(deviceGraph);

			if (null == deviceE)
			{
				return;
			}

			// Unlike the other motion rules, this one does not first check that motion is enabled;
			// a missing CPU or a null load ends the check.
			var cpu = CalculationHelper.GetCpuMlfb(deviceE, deviceGraph, ProductService);
			if (cpu == null)
			{
				return;
			}

			var motionLoad = MotionCalculationHelper.CalculateMotionCpuLoad(ProductService, deviceE, cpu);
			if(motionLoad.IsNull)
			{
				return;
			}

			// Compare: motion load > 75 %
			if (motionLoad <= ValueWithUnit.Create(75, motionLoad.Unit))
			{
				return;
			}

			// Check if CPU does not disable itself on overload
			if (!MotionCalculationHelper.IsCpuNoDisableByOverloadForMotion(ProductService, cpu))
			{
				return;
			}

			// Only a warning: the device is not retracted, so other rules still see it.
			ConstraintViolations.Add(new RuleConstraintViolation
			{
				Object = deviceE,
				Rule = this,
				InvolvedObjects = new object[]
				{
					deviceE.Name
				}
			});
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
