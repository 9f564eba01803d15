using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.IndustrialControls
{
    /// <summary>
    /// Industrial controls rule, prevents to add initialization module, without adding the measuring module to the session
    /// </summary>
    public class NoInitializationModuleWithoutMeasuringRule : IndustrialControlsBaseDeviceRule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NoInitializationModuleWithoutMeasuringRule"/> class.
        /// </summary>
        public NoInitializationModuleWithoutMeasuringRule()
        {
            RuleType = "Error";
        }

        /// <summary>
        /// Called when a device is selected
        /// </summary>
        /// <param name="deviceGraph">device graph</param>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            Device device = GetDevice(deviceGraph);

            if (device == null)
                return;

            bool hasInitializationModule = HasInitializationModuleSelected(device, deviceGraph);
            // Both values are read up front, even though the measuring check only matters when an
            // initialization module is present.
            bool hasMeasuringUnit = HasCurrentMeasuringUnit(device, deviceGraph);

            // Only an initialization module without a current measuring unit is an error; no
            // initialization module at all always passes.
            if (!hasInitializationModule || hasMeasuringUnit)
                return;

            ConstraintViolations.Add(new RuleConstraintViolation
            {
                Object = device,
                Rule = this
            });
            // The device and graph are retracted so later rules skip this invalid configuration.
            FactLocator.Retract(device);
            FactLocator.Retract(deviceGraph);
        }

        /// <summary>
        /// Whens this instance.
        /// </summary>
        /// <returns></returns>
        public override bool When()
        {
            // Covers both Simocode pro V and S devices.
            return base.When() && IterateDevices(d => d.DeviceTypeId == "SimocodeProV"
                                                      || d.DeviceTypeId == "SimocodeProS");
        }
    }
}
