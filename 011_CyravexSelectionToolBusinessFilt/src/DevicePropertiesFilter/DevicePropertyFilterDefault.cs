/*
 * Fallback property filter: it asks the product service for the property grid items of the
 * device's type within the given family and returns them as they are, including a null result.
 */
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.PropertyGrid;

namespace Cyravex.SelectionTool.Business.Filters.DevicePropertiesFilter
{
    public class DevicePropertyFilterDefault : IDevicePropertyFilter
    {
        public IList<PropertyGridItem> GetFilteredPropertyItems(DeviceFamily deviceFamily, Device device, IProductService productService)
        {
            return productService.GetDeviceProperties(deviceFamily,
                new DeviceType(device.DeviceTypeId, deviceFamily));
        }
    }
}
