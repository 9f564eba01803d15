/*
 * Builds the property grid for a device of this kind, the one filter here that allows extended
 * motion control. The steps run in order: load the properties, enable the motion settings when
 * MotionEnabled is "True", and unlock SiplusExtremeRail.T1TX for a chosen rail variant. It then
 * applies the Siplus helper and removes the Motion topic for devices carrying CreatedBySizer.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.PropertyGrid;
using Cyravex.SelectionTool.Business.Filters.Helper;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Filters.DevicePropertiesFilter
{
    public class DevicePropertyFilterS71500 : DevicePropertyFilterMotionBase
    {
        /// <summary>
        /// Turns on the extended branch of GetEnabledMotionControlDeviceProperties, so
        /// SynchronizationFunctionality is enabled too, and CamDiscNumber as well for the absolute
        /// choice.
        /// </summary>
        protected override bool CanHaveExtendedMotionControl
        {
            get
            {
                return true;
            }
        }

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
            if (!string.IsNullOrEmpty(siplusExtremeRail) && siplusExtremeRail != "None")
            {
                var itemsiplus = deviceProperties.FirstOrDefault(prop => prop.SettingName == "SiplusExtremeRail.T1TX");
                if (itemsiplus != null)
                    itemsiplus.Enabled = true;
            }
            FilterHelperSiplus.SetSimaticSiplusCatalogProperty(deviceProperties, device);

            // Runs after motion enabling, so a sizer-created device loses the whole Motion topic
            // even when MotionEnabled is "True".
            if (device.GetProperty("CreatedBySizer") != null)//remove the motion section for S7-module created by the sizer
            {
                List<PropertyGridItem> motionPropertyItems = deviceProperties.Where(item => item.Topic == "Motion").ToList();
                deviceProperties = deviceProperties.Except(motionPropertyItems).ToList();
            }
            return deviceProperties;

        }
    }
}
