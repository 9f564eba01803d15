using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.IndustrialControls
{
    /// <summary>
    /// Industrial controls rule, notifies the user that the initialization module and the Y-cable are not used together
    /// </summary>
    public class YCableMismatchInfoRule : IndustrialControlsBaseDeviceRule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="YCableMismatchInfoRule"/> class.
        /// </summary>
        public YCableMismatchInfoRule()
        {
            RuleType = "Info";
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

            bool hasBaseModule = HasBaseModule(device, deviceGraph);
            bool hasMeasuringUnit = HasCurrentMeasuringUnit(device, deviceGraph);

            // The pairing hint only applies once both a base module and a current measuring unit
            // are present.
            if (!hasBaseModule || !hasMeasuringUnit)
                return;

            bool hasInitializationModule = HasInitializationModuleSelected(device, deviceGraph);
            bool hasYCable = HasYCableSelected(device, deviceGraph);

            // The XOR fires only when exactly one of initialization module and Y-cable is chosen;
            // both or neither give no hint.
            if (!(hasInitializationModule ^ hasYCable))
                return;

            // As an info rule it does not retract the device, so error rules still run.
            ConstraintViolations.Add(new RuleConstraintViolation
            {
                Object = device,
                Rule = this,
                InvolvedObjects = new object[0]
            });
        }

        /// <summary>
        /// Whens this instance.
        /// </summary>
        /// <returns></returns>
        public override bool When()
        {
            // Covers Simocode pro V and S devices.
            return base.When() && IterateDevices(d => d.DeviceTypeId == "SimocodeProV"
                                                      || d.DeviceTypeId == "SimocodeProS");
        }
    }
}
