/*
 * Builds the property grid for a device of this kind. It loads the type's properties from the
 * product service and lets the Siplus helper adjust them. It then sets whether the
 * ActiveBackplaneBus setting can be edited, based on the device's RedundantInterfacemodule value.
 * The returned list is the one the service gave, changed in place.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.PropertyGrid;
using Cyravex.SelectionTool.Business.Filters.Helper;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Filters.DevicePropertiesFilter
{
    public class DevicePropertyFilterEt200M : IDevicePropertyFilter
    {
        public IList<PropertyGridItem> GetFilteredPropertyItems(DeviceFamily deviceFamily, Device device, IProductService productService)
        {
            IList<PropertyGridItem> deviceProperties = productService.GetDeviceProperties(deviceFamily,
                new DeviceType(device.DeviceTypeId, deviceFamily));

            if (deviceProperties == null)
                return null;

            FilterHelperSiplus.SetSimaticSiplusCatalogProperty(deviceProperties, device);

            PropertyGridItem failsafeType = deviceProperties.FirstOrDefault(fsp => fsp.SettingName == "ActiveBackplaneBus");
            if (failsafeType == null)
                return deviceProperties;
            var failsafe = device.GetProperty("RedundantInterfacemodule") as string;
            if (failsafe == null)
                return deviceProperties;
            // Exact, case-sensitive match with "True": only then is the setting locked, while
            // "False", "true" or any other string leaves it editable.
            if (failsafe == bool.TrueString)
            {
                failsafeType.Enabled = false;
            }
            else
            {
                failsafeType.Enabled = true;
            }
            return deviceProperties;
        }
    }
}
