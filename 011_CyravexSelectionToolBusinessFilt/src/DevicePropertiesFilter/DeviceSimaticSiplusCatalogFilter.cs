/*
 * Applies only the Siplus catalog adjustment: it loads the device type's properties from the
 * product service, returns null when the service does, and otherwise lets the helper change the
 * list in place before returning it.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.PropertyGrid;
using System.Collections.Generic;

namespace Cyravex.SelectionTool.Business.Filters.DevicePropertiesFilter
{
    public class DeviceSimaticSiplusCatalogFilter : IDevicePropertyFilter
    {
        public IList<PropertyGridItem> GetFilteredPropertyItems(DeviceFamily deviceFamily, Device device, IProductService productService)
        {
            IList<PropertyGridItem> deviceProperties = productService.GetDeviceProperties(deviceFamily,
                new DeviceType(device.DeviceTypeId, deviceFamily));

            if (deviceProperties == null)
                return null;
            #region SimaticSiplusCatalogProperty

            Helper.FilterHelperSiplus.SetSimaticSiplusCatalogProperty(deviceProperties, device);

            #endregion
            return deviceProperties;
        }

    }
}
