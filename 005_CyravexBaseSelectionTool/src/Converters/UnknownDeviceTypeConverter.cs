/*
 * Replaces the type id of every device in a solution graph with a fixed placeholder id when the
 * product service does not list that type under the current edition filter, and saves the old id
 * in a device property. ConvertBack reverses this for devices carrying the placeholder id. Both
 * passes turn off the graph's aggregate change flag and each device's notifications while they
 * run. They restore the previous values in finally blocks, so an exception does not leave them
 * off. ConvertBack expects the property that Convert wrote, so Convert must run first.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services.Editions;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.Base.SelectionTool.Converters
{
    /// <summary>
    /// converts all devics with a devicetype, which is not exising (due to edition settings) into the unknown device type
    /// </summary>
    public class UnknownDeviceTypeConverter
    {
        /// <summary>
        /// Placeholder id given to unsupported devices; it is removed from the known set in
        /// GetKnownDeviceTypes.
        /// </summary>
        private const string UnknownDeviceTypeId = "UnknownDeviceType";

        /// <summary>
        /// ctor
        /// </summary>
        public UnknownDeviceTypeConverter(IProductService productService, IEditionsService editionsService)
        {
            _productService = productService;
            _editionsService = editionsService;
        }

        private readonly IEditionsService _editionsService;
        private readonly IProductService _productService;

        public void Convert(ISolutionGraph graph)
        {
            // Saved and restored rather than reset to true, so a caller that had it off keeps it
            // off.
            var raiseAggregatesObjectChanged = graph.RaiseAggregatesObjectChanged;
            graph.RaiseAggregatesObjectChanged = false;

            try
            {
                // Built once per call; the HashSet gives fast lookups per device and drops
                // repeated names.
                var knownDeviceTypes = new HashSet<string>(GetKnownDeviceTypes());
                foreach (var device in GetDevices(graph).Where(d => !knownDeviceTypes.Contains(d.DeviceTypeId)))
                {
                    // Prior flag kept so the finally block restores it even if a write below
                    // throws.
                    var notificationEnabled = device.NotificationEnabled;
                    device.NotificationEnabled = false;
                    try
                    {
                        // Example: a device of type X that is not in the known set gets
                        // OriginalDeviceType = X and then the placeholder id; ConvertBack reads X
                        // back.
                        device.SetProperty("OriginalDeviceType", device.DeviceTypeId, true);
                        device.DeviceTypeId = UnknownDeviceTypeId;
                    }
                    finally
                    {
                        device.NotificationEnabled = notificationEnabled;
                    }
                }
            }
            finally
            {
                graph.RaiseAggregatesObjectChanged = raiseAggregatesObjectChanged;
            }
        }

        public void ConvertBack(ISolutionGraph graph)
        {
            var raiseAggregatesObjectChanged = graph.RaiseAggregatesObjectChanged;
            graph.RaiseAggregatesObjectChanged = false;

            try
            {
                // Selection is by the placeholder id alone, so every such device is expected to
                // carry the stored property.
                foreach (var device in GetDevices(graph).Where(d => d.DeviceTypeId == UnknownDeviceTypeId))
                {
                    var notificationEnabled = device.NotificationEnabled;
                    device.NotificationEnabled = false;
                    try
                    {
                        // Read before RemoveProperty so the value survives; the cast expects a
                        // string.
                        var deviceTypeId = (string)device.GetProperty("OriginalDeviceType");
                        device.RemoveProperty("OriginalDeviceType");
                        device.DeviceTypeId = deviceTypeId;
                    }
                    finally
                    {
                        device.NotificationEnabled = notificationEnabled;
                    }
                }
            }
            finally
            {
                graph.RaiseAggregatesObjectChanged = raiseAggregatesObjectChanged;
            }
        }

        private static IEnumerable<Device> GetDevices(ISolutionGraph graph)
        {
            return graph.GetIdentifiables<Device>();
        }

        private IEnumerable<string> GetKnownDeviceTypes()
        {
            var deviceFamilies = _productService.GetAllDeviceFamilies();
            // Placeholder filtering applies when the editions service enables placeholders;
            // otherwise devices are filtered by edition.
            var filterMode = _editionsService.UseDevicePlaceholders ? EditionsFilterMode.DevicePlaceholderByEdition : EditionsFilterMode.DeviceByEdition;
            // Collects type names across all families, then removes the placeholder id.
            return deviceFamilies.SelectMany(df => _productService.GetDeviceTypes(df, filterMode))
                .Select(dt => dt.Name)
                .Except(new[] { UnknownDeviceTypeId });
        }
    }
}
