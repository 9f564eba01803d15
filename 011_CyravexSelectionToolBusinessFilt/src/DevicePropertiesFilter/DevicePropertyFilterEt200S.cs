/*
 * Builds the property grid for a device of this kind: the type's properties are loaded and
 * adjusted by the Siplus helper, and FailsafeType is made editable when the device's Failsafe
 * value is set and differs from "Standard".
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.PropertyGrid;
using Cyravex.SelectionTool.Business.Filters.Helper;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Filters.DevicePropertiesFilter
{
    public class DevicePropertyFilterEt200S : IDevicePropertyFilter
    {
        public IList<PropertyGridItem> GetFilteredPropertyItems(DeviceFamily deviceFamily, Device device, IProductService productService)
        {
            IList<PropertyGridItem> deviceProperties = productService.GetDeviceProperties(deviceFamily,
                new DeviceType(device.DeviceTypeId, deviceFamily));

            if (deviceProperties == null)
                return null;

            FilterHelperSiplus.SetSimaticSiplusCatalogProperty(deviceProperties, device);

            PropertyGridItem failsafeType = deviceProperties.FirstOrDefault(fsp => fsp.SettingName == "FailsafeType");
            var failsafe = device.GetProperty("Failsafe") as string;
            if (failsafe == null)
                return deviceProperties;
            // This only enables: a "Standard" value leaves FailsafeType with whatever Enabled
            // state the service supplied, so no path here locks it.
            if (failsafe != "Standard")
            {
                failsafeType.Enabled = true;
            }

            return deviceProperties;
        }
    }
}
