/*
 * Rejects S7-1500 devices marked for a 19-inch cabinet whose module width exceeds a limit. The
 * limit is the value stored under one rack article in the possible-racks table for the device's
 * controller type. On violation an Error is added, and both the device and its graph are retracted
 * from FactLocator.
 */
using System.Globalization;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.S71500
{
	public class DeviceWidthFitsFor19InchCabinetRule : BaseDeviceRuleS71500
	{
		public DeviceWidthFitsFor19InchCabinetRule()
		{
			RuleType = "Error";
		}

		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			var device = GetDevice(deviceGraph);

			var insertInto19ICab = device.Properties.GetKeyValue("InsertInto19InchCabinet") as string;

			var insert = false;
			if (!string.IsNullOrEmpty(insertInto19ICab))
			{
				// TryParse accepts only true or false, in any letter case; any other text leaves
				// insert false, and the rule then does nothing.
				bool.TryParse(insertInto19ICab, out insert);
			}

			if (!insert)
			{
				return;
			}

			var possibleRacksForDeviceType =
				RuleHelper.GetPossibleRacksForDeviceType(ProductService,
					new DeviceType(device.DeviceTypeId, new DeviceFamily("Controller")), false, true);
			var maxDeviceModuleWidth = possibleRacksForDeviceType.GetKeyValue("6ES7590-1AE80-0AA0");

			var deviceModuleWidthValue = CalculationService.CalculateValueWithUnit("Limits.DeviceDimensionModules.Width", device, deviceGraph).ToString();

			if (!double.TryParse(
				deviceModuleWidthValue,
				NumberStyles.Any,
				CultureInfo.InvariantCulture,
				out var deviceModuleWidth))
			{
				// A width that cannot be read as an invariant-culture number skips the check
				// instead of reporting.
				return;
			}

			if (deviceModuleWidth > maxDeviceModuleWidth)
			{
				ConstraintViolations.Add(new RuleConstraintViolation
				{
					Object = device,
					Rule = this
				});

				FactLocator.Retract(device);
				FactLocator.Retract(deviceGraph);
			}
		}

		public override bool When()
		{
			return base.When() && IterateDevices(d => "S7_1500" == d.DeviceTypeId);
		}
	}
}
