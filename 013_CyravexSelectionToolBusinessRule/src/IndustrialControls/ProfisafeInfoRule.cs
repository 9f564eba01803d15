using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.IndustrialControls
{
    /// <summary>
    /// Industrial controls rule, notifies the user of any type of Profisafe communication module
    /// </summary>
    public class ProfisafeInfoRule : IndustrialControlsBaseDeviceRule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProfisafeInfoRule"/> class.
        /// </summary>
        public ProfisafeInfoRule()
        {
            // As an info rule it only informs; the configuration stays valid.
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

            // Any Profisafe module of any type raises the notice.
            if (!HasProfisafeModules(device, deviceGraph))
                return;

            // The device name goes into the message so the notice names the device.
            ConstraintViolations.Add(new RuleConstraintViolation
            {
                Object = device,
                Rule = this,
                InvolvedObjects = new object[] {device.Name}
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
