/*
 * Builds the property grid for a motion-capable device. After loading the type's properties, it
 * turns on the motion settings when MotionEnabled is "True" and unlocks FailsafeType for any
 * failsafe value other than "Standard". For devices carrying CreatedBySizer it strips every item
 * under the Motion topic. This filter does not call the Siplus helper.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using static Cyravex.Business.SelectionTool.Model.ArticleProperties.Values;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.PropertyGrid;

namespace Cyravex.SelectionTool.Business.Filters.DevicePropertiesFilter
{
    public class DevicePropertyFilterEt200Pro : DevicePropertyFilterMotionBase
    {
        public override IList<PropertyGridItem> GetFilteredPropertyItems(DeviceFamily deviceFamily, Device device, IProductService productService)
        {
            IList<PropertyGridItem> deviceProperties = productService.GetDeviceProperties(deviceFamily,
                new DeviceType(device.DeviceTypeId, deviceFamily));

            if (deviceProperties == null)
                return null;

            var motionEnabled = device.GetProperty("MotionEnabled") as string;
            if (motionEnabled != null && motionEnabled == "True")
            {
                // Uses only the base class's basic motion set, since CanHaveExtendedMotionControl
                // is not overridden here.
                deviceProperties = GetEnabledMotionControlDeviceProperties(deviceProperties, device).ToList();
            }

            PropertyGridItem failsafeType = deviceProperties.FirstOrDefault(fsp => fsp.SettingName == "FailsafeType");
            string failsafe = device.GetProperty("Failsafe") as string;
            // A missing or non-string Failsafe value returns here, so the CreatedBySizer removal
            // below is skipped in that case.
            if (failsafe == null)
                return deviceProperties;
            if (failsafe != "Standard")
            {
                failsafeType.Enabled = true;
            }


            if (device.GetProperty("CreatedBySizer") != null)//remove the motion section for S7-module created by the sizer
            {
                List<PropertyGridItem> motionPropertyItems = deviceProperties.Where(item => item.Topic == "Motion").ToList();
                deviceProperties = deviceProperties.Except(motionPropertyItems).ToList();
            }


            return deviceProperties;

        }
    }
}
