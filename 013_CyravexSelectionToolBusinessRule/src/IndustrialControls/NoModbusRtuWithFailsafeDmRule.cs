using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.IndustrialControls
{
    /// <summary>
    /// Industrial controls rule, prevents Modbus RTU communication module if a failsafe digital module is present on the selected device
    /// </summary>
    public class NoModbusRtuWithFailsafeDmRule : IndustrialControlsBaseDeviceRule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NoModbusRtuWithFailsafeDmRule"/> class.
        /// </summary>
        public NoModbusRtuWithFailsafeDmRule()
        {
            RuleType = "Error";
        }

        /// <summary>
        /// Called when a device is selected
        /// </summary>
        /// <param name="deviceGraph">device graph</param>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
                return;

            // The violation needs both a Profisafe digital module and a Modbus RTU module; either
            // one alone passes.
            if (!HasProfisafeDigitalModule(device, deviceGraph))
                return;

            if (!HasModbusRtuModule(device, deviceGraph))
                return;

            ConstraintViolations.Add(new RuleConstraintViolation
            {
                Object = device,
                Rule = this
            });
            // Retracting the facts stops later rules from looking at this invalid device.
            FactLocator.Retract(device);
            FactLocator.Retract(deviceGraph);
        }

        /// <summary>
        /// Whens this instance.
        /// </summary>
        /// <returns></returns>
        public override bool When()
        {
            if (!base.When())
                return false;

            // Only Simocode pro V devices are checked.
            return IterateDevices(d => d.DeviceTypeId == "SimocodeProV");
        }
    }
}
