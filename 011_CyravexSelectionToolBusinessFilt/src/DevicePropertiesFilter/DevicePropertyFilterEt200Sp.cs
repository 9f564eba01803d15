/*
 * Builds the property grid for a device of this kind in a fixed order. It loads the type's
 * properties, enables the basic motion settings if MotionEnabled is "True", and unlocks
 * SiplusExtremeRail.T1TX when a rail variant is chosen. It then applies the Siplus helper and
 * finally drops the Motion topic for sizer-created devices. Removal comes last, so any motion
 * items enabled earlier are discarded with the rest of that topic.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.PropertyGrid;
using Cyravex.SelectionTool.Business.Filters.Helper;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Filters.DevicePropertiesFilter
{
    public class DevicePropertyFilterEt200Sp : DevicePropertyFilterMotionBase 
    {
        public override IList<PropertyGridItem> GetFilteredPropertyItems(DeviceFamily deviceFamily, Device device, IProductService productService)
        {
            IList<PropertyGridItem> deviceProperties = productService.GetDeviceProperties(deviceFamily,
                new DeviceType(device.DeviceTypeId, deviceFamily));

            if (deviceProperties == null)
                return null;
            string motionEnabled = device.GetProperty("MotionEnabled") as string;
            if (motionEnabled != null && motionEnabled == "True")
            {
                deviceProperties = GetEnabledMotionControlDeviceProperties(deviceProperties, device).ToList();
            }
            var siplusExtremeRail = device.GetProperty("SiplusExtremeRail") as string;
            // Null, empty and "None" all count as no rail chosen, and a missing T1TX item is
            // ignored rather than failing.
            if (!string.IsNullOrEmpty(siplusExtremeRail) && siplusExtremeRail != "None")
            {
                var itemsiplus = deviceProperties.FirstOrDefault(prop => prop.SettingName == "SiplusExtremeRail.T1TX");
                if (itemsiplus != null)
                    itemsiplus.Enabled = true;
            }
            FilterHelperSiplus.SetSimaticSiplusCatalogProperty(deviceProperties, device);


            if (device.GetProperty("CreatedBySizer") != null)//remove the motion section for S7-module created by the sizer
            {
                List<PropertyGridItem> motionPropertyItems = deviceProperties.Where(item => item.Topic == "Motion").ToList();
                // Except also collapses duplicate items, so the new list holds each remaining item
                // once.
                deviceProperties = deviceProperties.Except(motionPropertyItems).ToList();
            }
            return deviceProperties;

        }
    }
}
