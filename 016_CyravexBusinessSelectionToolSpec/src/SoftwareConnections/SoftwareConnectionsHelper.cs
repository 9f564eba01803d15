/*
 * Decides how software connections between devices are counted and which side of a connection is
 * the software device. Both public methods classify devices through IsSoftware, which checks two
 * fixed device type ids before asking the product service for the device family.
 * SoftwareConnectionTypes lists the four connection types that GetConnectionMode accepts.
 */
using System;
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.Business.SelectionTool.Specific.SoftwareConnections
{
    public static class SoftwareConnectionsHelper
    {
        public static readonly List<string> SoftwareConnectionTypes = new List<string>
        {
            "AutomationSoftware",
            "EngineeringSoftware",
            "SimaticNetSoftwareIpc",
            "SinemaRemoteConnect"
        };

        public static SoftwareConnectionMode GetConnectionMode(IProductService productService, Device device, string connectionType)
        {
            bool isSoftware = IsSoftware(productService, device);
            switch (connectionType)
            {
                case "AutomationSoftware":
                    // AutomationSoftware gives OneForType for hardware devices; for software
                    // devices the break leads to the Single result after the switch.
                    if (!isSoftware) return SoftwareConnectionMode.OneForType;
                    break;
                case "EngineeringSoftware":
                    if (isSoftware) return SoftwareConnectionMode.Multiple;
                    return SoftwareConnectionMode.Single;
                case "SimaticNetSoftwareIpc":
                    if (isSoftware) return SoftwareConnectionMode.Multiple;
                    return SoftwareConnectionMode.Single;
                case "SinemaRemoteConnect":
                    return SoftwareConnectionMode.Single;
                default:
                    // Any connection type outside the four handled cases, null included, is
                    // rejected here.
                    throw new ArgumentOutOfRangeException("connectionType");
            }

            return SoftwareConnectionMode.Single;
        }

        public static Device GetSoftwareDevice(IProductService productService, Device device1, Device device2)
        {
            bool device1IsSoftware = IsSoftware(productService, device1);
            bool device2IsSoftware = IsSoftware(productService, device2);

            // Exactly one of the two devices must be software; two software devices or two
            // non-software devices throw.
            if ((device1IsSoftware && device2IsSoftware) || (!device1IsSoftware && !device2IsSoftware))
                throw new Exception("SoftwareDevice not found");

            return (device1IsSoftware) ? device1 : device2;
        }

        private static bool IsSoftware(IProductService productService, Device device)
        {
            // These two device types count as software without a product service lookup.
            if (device.DeviceTypeId == "SimaticNetSoftware" || device.DeviceTypeId == "SinemaRemoteConnect")
                return true;
            return productService.GetDeviceFamily(device.DeviceTypeId).Name == "Software";
        }
    }
}
