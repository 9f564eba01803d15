/*
 * Compares the device's current name with the name stored in its SizerDeviceName property. When
 * narrows the devices to the SizerDriveSystem type, which differs from the project type that
 * SizerCompletedRule checks. Each mismatch yields one error that carries both names.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.DriveTechnology
{
    /// <summary>
    /// Reports an error when a device created by the sizer no longer carries the name the sizer
    /// gave it (the "SizerDeviceName" property).
    /// </summary>
    public class SizerDeviceNameChangeNotAllowedRule : PureBaseDeviceRule
    {
        public SizerDeviceNameChangeNotAllowedRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            // A null device gives a null name, which the next check returns on before device.Name
            // is read.
            var sizerDeviceName = null == device ? null : device.GetStringPropery(DeviceProperties.Keys.SizerDeviceName);
            // For example, a stored "Drive_1" with a current name "Drive_1" passes, but a current
            // name "Drive_2" is reported; a device with no stored name always passes.
            if (string.IsNullOrEmpty(sizerDeviceName) || sizerDeviceName == device.Name)
            {
                return;
            }

            // The involved objects are the current name first, then the stored sizer name.
            ConstraintViolations.Add(new RuleConstraintViolation
            {
                Object = device,
                Rule = this,
                InvolvedObjects = new object[] { device.Name, sizerDeviceName }
            });
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => DeviceTypes.DriveTechnology.SizerDriveSystem == d.DeviceTypeId);
        }
    }
}
