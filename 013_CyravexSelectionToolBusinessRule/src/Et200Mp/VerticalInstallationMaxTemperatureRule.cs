namespace Cyravex.SelectionTool.Business.Rules.Et200Mp
{
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Collections.Generic;

    using Rule;

    using Units;

    /// <summary>
    /// Checks if the "Max Temperature" is under 40 °C if the installation position is set to vertical
    /// </summary>
    public class VerticalInstallationMaxTemperatureRule : BaseDeviceRuleEt200Mp
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VerticalInstallationMaxTemperatureRule"/> class.
        /// </summary>
        public VerticalInstallationMaxTemperatureRule()
        {
            RuleType = "Error";
        }

        /// <summary>
        /// Maximum temperature for vertical installation
        /// </summary>
        private static readonly ValueWithUnit MaxTemperatureVerticalInstallation = ValueWithUnit.Create(40, Unit.Degree);

        /// <summary>
        /// Gets max temperature for selected device
        /// </summary>
        /// <param name="device">Selected device</param>
        /// <returns>Max temperature</returns>
        private static ValueWithUnit GetMaxTemperature(Device device)
        {
            var temperature = device.Properties.GetKeyValueAsInt32("TemperatureMax");
            // A missing or non-integer TemperatureMax becomes a null value, which the caller
            // treats as nothing to check.
            return temperature == null ? ValueWithUnit.CreateNull(Unit.Degree) : ValueWithUnit.Create(temperature.Value, Unit.Degree);
        }

        /// <summary>
        /// Returns if the installation position is vertical
        /// </summary>
        /// <param name="device">Selected device</param>
        /// <returns>Is the installation Position vertical</returns>
        private static bool IsInstallationPostionVertical(Device device)
        {
            // A missing or empty position counts as vertical, so the temperature limit also
            // applies when the user never set one.
            var pos = device.Properties.GetKeyValue("InstallationPosition") as string;
            if (string.IsNullOrEmpty(pos))
            {
                return true;
            }

            // Any other text, including a different spelling or casing of "vertical", counts as
            // not vertical.
            return pos == "vertical";
        }

        /// <summary>
        /// Evaluates the <see cref="ISolution"/>.
        /// </summary>
        /// <param name="deviceGraph">
        /// The device graph;
        /// </param>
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

            var maxTemp = GetMaxTemperature(device);

            if (maxTemp.IsNull)
            {
                return;
            }

            // The limit is inclusive: 40 °C passes, 41 °C is flagged.
            if (maxTemp <= MaxTemperatureVerticalInstallation)
            {
                return;
            }

            ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this, InvolvedObjects = new object[] { device.Name } });
            // After an error the device and graph are retracted, so no further rules evaluate this
            // device.
            FactLocator.Retract(device);
            FactLocator.Retract(deviceGraph);
        }

        /// <summary>
        /// Executes the rule. 
        /// </summary>
        /// <returns>True, if the rule is executed successfully, otherwise false.</returns>
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "ET200_MP" == d.DeviceTypeId);
        }
    }
}
