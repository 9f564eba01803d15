using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.IndustrialControls
{
    /// <summary>
    /// Industrial controls rule, prevents more than one earthfault module. It also prevents more than two digital modules, and more than two (Profinet) or one analog and temperature modules
    /// </summary>
    public class ModuleMultiplicityCheckErrorRule : IndustrialControlsBaseDeviceRule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ModuleMultiplicityCheckErrorRule"/> class.
        /// </summary>
        public ModuleMultiplicityCheckErrorRule()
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

            // The connectivity type decides the analog and temperature limits: Profinet allows two
            // of each, every other connectivity allows one.
            var isProfinet = GetConnectivityType(device, deviceGraph) == ConnectivityType.Profinet;

            // Each family is checked on its own, so one device can raise up to four violations in
            // one pass.
            CheckMultiplicity(GetNumberOfEarthFaultModules(device, deviceGraph), 1, "EarthFaultModule", device);
            CheckMultiplicity(GetNumberOfAnalogModules(device, deviceGraph), isProfinet ? 2 : 1, "AnalogModule", device);
            CheckMultiplicity(GetNumberOfDigitalModules(device, deviceGraph), 2, "DigitalModule", device);
            CheckMultiplicity(GetNumberOfTemperatureModules(device, deviceGraph), isProfinet ? 2 : 1, "TemperatureModule", device);
        }

        /// <summary>
        /// Nothing is reported when the count equals the limit; only a count above maxAllowed adds
        /// a violation.
        /// </summary>
        private void CheckMultiplicity(int modulesCount, int maxAllowed, string moduleFamily, Device device)
        {
            if (modulesCount <= maxAllowed)
                return;

            // The product text of the module family and the limit are passed to the message, e.g.
            // three digital modules give "DigitalModule" with 2.
            object[] textIds = {
                new TextId("Group.Text." + moduleFamily, TextId.TextTypes.ProductText),
                maxAllowed
            };

            // Unlike most rules here, nothing is retracted, so other rules still run on the
            // device.
            ConstraintViolations.Add(new RuleConstraintViolation
            {
                Object = device,
                Rule = this,
                InvolvedObjects = textIds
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

            // Applies to Simocode pro V and S devices.
            return IterateDevices(d => d.DeviceTypeId == "SimocodeProV"
                                       || d.DeviceTypeId == "SimocodeProS");
        }
    }
}
