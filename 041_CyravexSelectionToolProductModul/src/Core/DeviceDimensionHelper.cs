using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.PropertyGrid;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core
{
    /// <summary>
    /// Methods for get the device dimension from the calculation
    /// </summary>
    internal static class DeviceDimensionHelper
    {
        /// <summary>
        /// Check if the selected device has the limits for the device dimension
        /// </summary>
        /// <param name="device">current device</param>
        /// <returns>boolean if the limits are allowed</returns>
        public static bool CanShowDeviceDimension(Device device)
        {
            // A null device, or a device family without a "Limits.DeviceDimension" limit, yields
            // false, and the text getters then return an empty string.
            if (null == device)
            {
                return false;
            }

            var deviceFamily = ServiceHelper.ProductService.GetDeviceFamily(device.DeviceTypeId);
            var deviceType = new DeviceType(device.DeviceTypeId, deviceFamily);

            var limits = ServiceHelper.ProductService.GetLimits(deviceFamily, deviceType);

            if (limits == null)
            {
                return false;
            }
            return limits.Any(item => item.SettingName == "Limits.DeviceDimension");
        }

        /// <summary>
        /// Gets the text of the device height
        /// </summary>
        /// <param name="limitName">Name of the current limits</param>
        /// <param name="rack">The current device</param>
        /// <returns>A string with value and unit for device height</returns>
        public static string GetHeightText(string limitName, Rack rack)
        {
            if (null == rack)
            {
                return string.Empty;
            }

            var device = ServiceHelper.SolutionGraph.GetDevice(rack);
            if (null == device || !CanShowDeviceDimension(device))
            {
                return string.Empty;
            }

            var deviceFamily = ServiceHelper.ProductService.GetDeviceFamily(device.DeviceTypeId);
            var deviceType = new DeviceType(device.DeviceTypeId, deviceFamily);
            var height = ServiceHelper.CalculationServiceLocator.GetCalculationService(deviceType, ServiceHelper.ProductService).CalculateModulesHeight(rack, ServiceHelper.SolutionGraph);

            // The value is converted to millimetres and printed with the current culture's number
            // format, e.g. "125.5 mm".
            return $@"{height.AsUnit(Units.Unit.MilliMeter).AsDouble()} mm";
        }

        /// <summary>
        /// Gets the text of the current device
        /// </summary>
        /// <param name="limitName">Name of the current limits</param>
        /// <param name="device">The current device</param>
        /// <returns>A string with value and unit for the limits</returns>
        public static string GetText(string limitName, Device device)
        {
            if (null == device || !CanShowDeviceDimension(device))
            {
                return string.Empty;
            }

            var deviceFamily = ServiceHelper.ProductService.GetDeviceFamily(device.DeviceTypeId);
            var deviceType = new DeviceType(device.DeviceTypeId, deviceFamily);
            var calculatedResult = ServiceHelper.CalculationServiceLocator.GetCalculationService(deviceType, ServiceHelper.ProductService).CalculateValueWithUnit(limitName, device, ServiceHelper.SolutionGraph);

            return $"{calculatedResult.AsUnit(Units.Unit.MilliMeter).AsDouble()} mm";
        }

        /// <summary>
        /// Gets the text of the device width
        /// </summary>
        /// <param name="limitName">Name of the current limits</param>
        /// <param name="rack">The current device</param>
        /// <returns>A string with value and unit for device width</returns>
        public static string GetWidthText(string limitName, Rack rack)
        {
            if (null == rack)
            {
                return string.Empty;
            }

            var device = ServiceHelper.SolutionGraph.GetDevice(rack);
            if (null == device || !CanShowDeviceDimension(device))
            {
                return string.Empty;
            }

            var deviceFamily = ServiceHelper.ProductService.GetDeviceFamily(device.DeviceTypeId);
            var deviceType = new DeviceType(device.DeviceTypeId, deviceFamily);
            var width = ServiceHelper.CalculationServiceLocator.GetCalculationService(deviceType, ServiceHelper.ProductService).CalculateModulesWidth(rack, ServiceHelper.SolutionGraph);

            return $@"{width.AsUnit(Units.Unit.MilliMeter).AsDouble()} mm";
        }
    }
}
