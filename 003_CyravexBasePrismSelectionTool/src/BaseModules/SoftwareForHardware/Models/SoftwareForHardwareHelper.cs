/*
 * Decides from a device's type id, and for some types from the modules or accessories attached to
 * it, which kinds of software the device needs. Each check returns false for a null device. Checks
 * on attached hardware ask the solution graph for modules or accessories. They then ask the
 * product service whether an article number belongs to a named article group.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.SoftwareForHardware.Models
{
    public static class SoftwareForHardwareHelper
    {
        /// <summary>
        /// A software controller always needs the software. ET200 SP and S7-1500 need it only when
        /// a matching module is plugged into their racks. Every other type returns false.
        /// </summary>
        public static bool CheckDeviceRequireOdkSoftware(Device device, ISolutionGraph solutionGraph,
            IProductService productService)
        {
            if (null == device)
            {
                return false;
            }

            switch (device.DeviceTypeId)
            {
                    // Hard-Coded: Wenn vorhanden, benötigt das Gerät eine Software
                case "S7_1500_Software_Controller":
                    return true;
                case "ET200_SP":
                    return HasEt200SpOpenControllerPlugged(device, solutionGraph, productService);
                case "S7_1500":
                    return HasS71500OdkCpuPlugged(device, solutionGraph, productService);
                default:
                    return false;
            }
        }

        public static bool CheckDeviceRequireRuntimeSoftware(Device device)
        {
            if (null == device)
            {
                return false;
            }

            var deviceTypeId = device.DeviceTypeId;
            switch (deviceTypeId)
            {
                case "CommunicationProcessorPc":
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// True when at least one accessory of the device is in the communication processor article
        /// group. Returns false when the device has no accessories.
        /// </summary>
        public static bool CheckDeviceRequireSimaticNetSoftware(Device device, ISolutionGraph solutionGraph,
            IProductService productService)
        {
            if (null == device)
            {
                return false;
            }

            return
                solutionGraph.GetAccessories(device)
                    .Any(accessory => productService.IsMemberOfArticleGroup(accessory.Mlfb, "CommunicationProcessor"));
        }

        /// <summary>
        /// Matching is by exact type id string, so a type that is not listed, or differs in case,
        /// returns false.
        /// </summary>
        public static bool CheckDeviceRequireStep7(Device device)
        {
            if (null == device)
            {
                return false;
            }

            var deviceTypeId = device.DeviceTypeId;
            switch (deviceTypeId)
            {
                case "S7_1200":
                case "S7_1500":
                case "S7_300":
                case "S7_400":
                case "S7_1500_Software_Controller":
                    return true;
                default:
                    return false;
            }
        }

        public static bool CheckDeviceRequireWinCc(Device device)
        {
            if (null == device)
            {
                return false;
            }

            var deviceTypeId = device.DeviceTypeId;
            switch (deviceTypeId)
            {
                case "BasicPanel":
                case "BasicPanel2nd":
                case "ComfortPanel":
                case "MobilePanel":
                case "MobilePanel2nd":
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns true if any rack module belongs to the open controller article group.
        /// </summary>
        private static bool HasEt200SpOpenControllerPlugged(Device device, ISolutionGraph solutionGraph,
            IProductService productService)
        {
            var pluggedModules = solutionGraph.GetModulesPluggedInRacks(device).ToList();
            // The list is materialised once so the graph query is not repeated for the emptiness
            // check and the group test.
            if (!pluggedModules.Any())
            {
                return false;
            }

            return
                pluggedModules.Any(m => productService.IsMemberOfArticleGroup(m.Mlfb, "OpenController"));
        }

        /// <summary>
        /// Same rack scan as the ET200 SP check, but it tests for the CPU open development kit
        /// article group.
        /// </summary>
        private static bool HasS71500OdkCpuPlugged(Device device, ISolutionGraph solutionGraph,
            IProductService productService)
        {
            var pluggedModules = solutionGraph.GetModulesPluggedInRacks(device).ToList();
            if (!pluggedModules.Any())
            {
                return false;
            }

            return pluggedModules.Any(m => productService.IsMemberOfArticleGroup(m.Mlfb, "CpuOpenDevelopmentKit"));
        }
    }
}
