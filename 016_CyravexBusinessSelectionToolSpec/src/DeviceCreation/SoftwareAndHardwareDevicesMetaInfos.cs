/*
 * Carries the inputs for creating a software device together with a new hardware device alongside
 * the current one. The base class receives the project, the current device, the software device
 * type, the action and the connection type to the current hardware device, with null for its two
 * other arguments. The new hardware device type and the connection type to it are stored only on
 * this class.
 */
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Business.SelectionTool.Specific.DeviceCreation
{
    public class SoftwareAndHardwareDevicesMetaInfos : SoftwareDeviceMetaInfos
    {
        public SoftwareAndHardwareDevicesMetaInfos(Project project, Device currentDevice, string newHardwareDeviceType, string newSoftwareDeviceType, string connectionTypeSoftwareDeviceToNewHardwareDevice, string connectionTypeSoftwareDeviceToCurrentHardwareDevice, Actions action) : base(project, currentDevice, newSoftwareDeviceType, null, action, connectionTypeSoftwareDeviceToCurrentHardwareDevice, null)
        {
            CurrentDevice = currentDevice;
            NewHardwareDeviceType = newHardwareDeviceType;
            NewSoftwareDeviceType = newSoftwareDeviceType;
            ConnectionTypeSoftwareDeviceToNewHardwareDevice = connectionTypeSoftwareDeviceToNewHardwareDevice;
            ConnectionTypeSoftwareDeviceToCurrentHardwareDevice =
                connectionTypeSoftwareDeviceToCurrentHardwareDevice;

        }

        public string ConnectionTypeSoftwareDeviceToCurrentHardwareDevice { get; }

        public string ConnectionTypeSoftwareDeviceToNewHardwareDevice { get; }

        public Device CurrentDevice { get; }

        public string NewHardwareDeviceType { get; }

        public string NewSoftwareDeviceType { get; }
    }
}
