/*
 * Builds the property grid for a device of this kind by loading its type's properties from the
 * product service and passing them to the Siplus helper, which works on the list in place. A null
 * list from the service is returned as null without calling the helper.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.PropertyGrid;
using Cyravex.SelectionTool.Business.Filters.Helper;
using System.Collections.Generic;

namespace Cyravex.SelectionTool.Business.Filters.DevicePropertiesFilter
{
    internal class DevicePropertyFilterEt200Mp : IDevicePropertyFilter
    {
        public IList<PropertyGridItem> GetFilteredPropertyItems(DeviceFamily deviceFamily, Device device, IProductService productService)
        {
            IList<PropertyGridItem> deviceProperties = productService.GetDeviceProperties(deviceFamily,
                new DeviceType(device.DeviceTypeId, deviceFamily));

            if (deviceProperties == null)
                return null;

            FilterHelperSiplus.SetSimaticSiplusCatalogProperty(deviceProperties, device);

            return deviceProperties;
        }
    }
}
