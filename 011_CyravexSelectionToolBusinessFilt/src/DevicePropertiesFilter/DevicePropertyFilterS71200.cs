/*
 * Builds the property grid for a device of this kind: it loads the type's properties, makes
 * SiplusExtremeRail.T1TX editable when the device names a rail variant other than "None", then
 * lets the Siplus helper adjust the same list.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.PropertyGrid;
using Cyravex.SelectionTool.Business.Filters.Helper;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Filters.DevicePropertiesFilter
{
    internal class DevicePropertyFilterS71200 : IDevicePropertyFilter
    {
        public IList<PropertyGridItem> GetFilteredPropertyItems(DeviceFamily deviceFamily, Device device, IProductService productService)
        {
            IList<PropertyGridItem> deviceProperties = productService.GetDeviceProperties(deviceFamily,
            new DeviceType(device.DeviceTypeId, deviceFamily));

            if (deviceProperties == null)
                return null;

            var siplusExtremeRail = device.GetProperty("SiplusExtremeRail") as string;
            // A null, empty or "None" value leaves the T1TX item untouched rather than locking it.
            if (!string.IsNullOrEmpty(siplusExtremeRail) && siplusExtremeRail != "None")
            {
                var item = deviceProperties.FirstOrDefault(prop => prop.SettingName == "SiplusExtremeRail.T1TX");
                if (item != null)
                    item.Enabled = true;
            }


            FilterHelperSiplus.SetSimaticSiplusCatalogProperty(deviceProperties, device);
            return deviceProperties;
        }
    }
}
