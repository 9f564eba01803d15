/*
 * Builds the property grid for a device of this kind and keeps the I/O high-availability setting
 * consistent with the CPU choice: when the CPU is not the H variant, the I/O setting is locked and
 * forced to false on the device itself.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.PropertyGrid;
using Cyravex.SelectionTool.Business.Filters.Helper;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Filters.DevicePropertiesFilter
{
    public class DevicePropertyFilterS7400 : IDevicePropertyFilter
    {
        public IList<PropertyGridItem> GetFilteredPropertyItems(DeviceFamily deviceFamily, Device device, IProductService productService)
        {
            IList<PropertyGridItem> deviceProperties = productService.GetDeviceProperties(deviceFamily,
                new DeviceType(device.DeviceTypeId, deviceFamily));

            if (deviceProperties == null)
                return null;
            var cpuSelectedIsH = device.GetProperty("HighlyAvailable.Cpu.S7_400H") as string;
            // Only the exact string "False" locks the setting; a missing or other value takes the
            // else path and enables it.
            if (cpuSelectedIsH == bool.FalseString)
            {
                // First requires the list to hold this setting and throws otherwise.
                var highlyAvailableSetting = deviceProperties.First(x => x.SettingName == "HighlyAvailable.Io.S7_400H");
                highlyAvailableSetting.Enabled = false;
                device.SetProperty("HighlyAvailable.Io.S7_400H", bool.FalseString, true);
            }
            else
            {
                var highlyAvailableSetting = deviceProperties.First(x => x.SettingName == "HighlyAvailable.Io.S7_400H");
                highlyAvailableSetting.Enabled = true;
            }

            FilterHelperSiplus.SetSimaticSiplusCatalogProperty(deviceProperties, device);

            return deviceProperties;
        }
    }
}
