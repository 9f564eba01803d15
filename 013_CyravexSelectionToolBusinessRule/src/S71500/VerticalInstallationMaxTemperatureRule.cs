/*
 * Rejects vertically installed S7-1500 devices whose TemperatureMax property exceeds 40 degrees.
 * An empty or missing InstallationPosition is treated as vertical, and a missing temperature skips
 * the check. On violation an Error naming the device is added, and the device and its graph are
 * retracted.
 */
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Rules.S71500
{
	public class VerticalInstallationMaxTemperatureRule : BaseDeviceRuleS71500
	{
		private static readonly ValueWithUnit MaxTemperatureVerticalInstallation =
			ValueWithUnit.Create(40, Unit.Degree);

		public VerticalInstallationMaxTemperatureRule()
		{
			RuleType = "Error";
		}

		private static ValueWithUnit GetMaxTemperature(Device device)
		{
			var maxValue = device.Properties.GetKeyValueAsInt32("TemperatureMax");

			if (!maxValue.HasValue)
			{
				return ValueWithUnit.CreateNull(Unit.Degree);
			}

			return ValueWithUnit.Create(maxValue.Value, Unit.Degree);
		}

		private static bool IsInstallationPostionVertical(Device device)
		{
			var installPosition = device.Properties.GetKeyValue("InstallationPosition") as string;

			if (string.IsNullOrEmpty(installPosition))
			{
				// With no stated position the device counts as vertical, so the temperature limit
				// applies.
				return true;
			}

			// The match is case-sensitive, so "Vertical" counts as not vertical and skips the
			// check.
			return installPosition == "vertical";
		}

		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			var device = GetDevice(deviceGraph);

			if (null == device)
			{
				return;
			}

			if (!IsInstallationPostionVertical(device))
			{
				return;
			}

			var temperature = GetMaxTemperature(device);

			if (temperature.IsNull)
			{
				return;
			}

			// Example: a TemperatureMax of 40 passes, while 55 exceeds the 40-degree limit and is
			// reported.
			if (temperature <= MaxTemperatureVerticalInstallation)
			{
				return;
			}

			ConstraintViolations.Add(new RuleConstraintViolation
			{
				Object = device,
				Rule = this,
				InvolvedObjects = new object[]
				{
					device.Name
				}
			});

			FactLocator.Retract(device);
			FactLocator.Retract(deviceGraph);
		}

		public override bool When()
		{
			return base.When() && IterateDevices(d => "S7_1500" == d.DeviceTypeId);
		}
	}
}
