/*
 * Gives motion-capable filters a shared way to switch on motion settings. A subclass's
 * GetFilteredPropertyItems calls GetEnabledMotionControlDeviceProperties, which always enables a
 * fixed set of basic motion settings. The synchronisation and cam disc settings are enabled too
 * only when the subclass overrides CanHaveExtendedMotionControl to return true.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.PropertyGrid;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Filters.DevicePropertiesFilter
{
    public abstract class DevicePropertyFilterMotionBase : IDevicePropertyFilter
    {
        public abstract IList<PropertyGridItem> GetFilteredPropertyItems(DeviceFamily deviceFamily, Device device, IProductService productService);

        protected virtual bool CanHaveExtendedMotionControl
        {
            get { return false; }
        }

        /// <summary>
        /// Sets Enabled on the first item with the given setting name; absent names are silently
        /// skipped, so lists lacking some motion settings still work.
        /// </summary>
        private static void Enable(IEnumerable<PropertyGridItem> properties, string settingName)
        {
            var prop = properties.FirstOrDefault(p => p.SettingName == settingName);
            if (prop != null)
                prop.Enabled = true;
        }

        protected IEnumerable<PropertyGridItem> GetEnabledMotionControlDeviceProperties(IList<PropertyGridItem> deviceProperties, Device device)
        {
            var props = deviceProperties.ToList();

            Enable(props, "RotationAxisNumber");
            Enable(props, "PositionAxisNumber");
            Enable(props, "SynchronizationAxisNumber");
            Enable(props, "ExternalEncoderNumber");
            Enable(props, "MeasuringInputNumber");
            Enable(props, "OutputCam");
            Enable(props, "CamTrackNumber");
            Enable(props, "CamOcNumber");
            Enable(props, "MotionTakt");

            if (!CanHaveExtendedMotionControl) return props;

            Enable(props, "SynchronizationFunctionality");
            // CamDiscNumber is unlocked only for the absolute synchronisation choice; any other
            // value, or a non-string one, leaves it as supplied.
            if ((device.GetProperty("SynchronizationFunctionality") as string) == "SynchronizationFunctionality.Absolute")
            {
                Enable(props, "CamDiscNumber");
            }
            return props;
        }
    }
}
