/*
 * Enforces the width limit stated on the class for ET200_S devices mounted vertically that hold a
 * module in both the MotorStarter and Standard article groups. The width comes from the
 * calculation service under the key Limits.DeviceDimensionModules.Width. A value above 1000 adds
 * an error naming the limit and the actual width, then retracts the device and graph.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200S
{
	/// <summary>
	/// This solution allows a maximum width of 1000 mm
	/// </summary>
	public class MaxDeviceWidthVerticalMotorstarRule : BaseDeviceRuleEt200S
	{
		public MaxDeviceWidthVerticalMotorstarRule()
		{
			RuleType = "Error";
		}

		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			var device = GetDevice(deviceGraph);

			if (device.Properties.GetKeyValue("InstallationPosition") as string != "vertical") return;
			if (!DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device).Any(m => ProductService.IsMemberOfArticleGroup(m.Mlfb, "MotorStarter") && ProductService.IsMemberOfArticleGroup(m.Mlfb, "Standard"))) return;

			// The comparison below is strict, so a width of exactly 1000 passes, while 1000.5 is
			// reported with InvolvedObjects holding 1000 and 1000.5.
			var width = CalculationService.CalculateValueWithUnit("Limits.DeviceDimensionModules.Width", device, deviceGraph).AsDouble();

			if (width > 1000)
			{
				ConstraintViolations.Add(new RuleConstraintViolation
				{
					Object = device,
					Rule = this,
					InvolvedObjects = new object[] { 1000, width }
				});

				FactLocator.Retract(device);
				FactLocator.Retract(deviceGraph);
			}
		}


		public override bool When()
		{
			return base.When() && IterateDevices(d => "ET200_S" == d.DeviceTypeId);
		}
	}
}
