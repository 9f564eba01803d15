using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.IndustrialControls
{
    /// <summary>
    /// Industrial controls rule, prevents more than one failsafe digital module
    /// </summary>
    public class FailsafeModuleCountRule : IndustrialControlsBaseDeviceRule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FailsafeModuleCountRule"/> class.
        /// </summary>
        public FailsafeModuleCountRule()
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

            // Zero or one failsafe digital module is allowed; two or more raise a single violation
            // no matter the count.
            if (GetFailsafeDigitalModules(device, deviceGraph).Count() <= 1)
                return;

            // The message takes no parameters, and the facts are not retracted, so other rules
            // keep running.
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
            if (!base.When())
                return false;

            // Covers Simocode pro V and S devices.
            return IterateDevices(d => d.DeviceTypeId == "SimocodeProV"
                                       || d.DeviceTypeId == "SimocodeProS");
        }
    }
}
