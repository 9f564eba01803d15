/*
 * Exports devices that have no dedicated converter, using GSD-based identifiers stored as device
 * properties. The device's type identifier is replaced by the GSD device identifier. Exactly one
 * rack named Rack at position 0 is always exported. When the device has at least one article, the
 * first one becomes a head module inside that rack, with its accessories. The head module's
 * identifier, name and type name are taken from device properties when these are set.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections;
using Cyravex.SelectionTool.Platform.AutomationMl.Helpers;
using Cyravex.SelectionTool.Platform.AutomationMl.Model;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Abstract;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMl;
using Device = Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMl.Device;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Export.Devices
{
    using Graph = Cyravex.Business.SelectionTool.Model;

    /// <summary>
    /// Represents device informations which can be converted to AutomationML objects.
    /// </summary>
    internal class OtherDeviceExportConverter : ExportConverterBase
    {
        private const string CentralRackName = "Rack";
        private const int CentralRackNumber = 0;

        public OtherDeviceExportConverter(ISolutionGraph solutionGraph, IProductService productService, ProfibusSystemCounter profibusSystemCounter)
            : base(solutionGraph, productService, profibusSystemCounter)
        {
        }

        public override Device CreateDevice(Graph.Device device)
        {
            // Builds the device through the base converter, then overwrites TypeIdentifier with
            // the GSD property unconditionally, even when that property is null or empty.
            var aDevice = base.CreateDevice(device);
            var gsdDeviceTypeIdentifier = AutomationMlStructureHelper.GetAutomationMlGsdDeviceTypeIdentifierProperty(device);
            aDevice.TypeIdentifier = gsdDeviceTypeIdentifier;
            return aDevice;
        }

        /// <summary>
        /// Uses the rack name both as the item name and as TypeName. The rack type identifier comes
        /// from the device's GSD rack property.
        /// </summary>
        private static DeviceItem CreateRackItem(Graph.Device device)
        {
            var rackItem = AutomationMlFactory.CreateDeviceItem(CentralRackName);
            rackItem.PositionNumber = CentralRackNumber;
            rackItem.TypeName = CentralRackName;
            var rackTypeIdentifier = AutomationMlStructureHelper.GetAutomationMlGsdRackTypeIdentifierProperty(device);
            rackItem.TypeIdentifier = rackTypeIdentifier;

            return rackItem;
        }

        protected override IEnumerable<DeviceItem> GetRackDeviceItems(Graph.Device device, bool exportAccessories)
        {
            var rackItem = CreateRackItem(device);

            var devicePart = SolutionGraph.GetArticles(device).FirstOrDefault();
            // A device without articles still yields the rack, just with no module inside.
            if (null == devicePart)
            {
                return rackItem.Yield();
            }
            var elements = new List<AutomationMlModelBase>();

            // Only the first article from GetArticles is exported, as the head module; any further
            // articles are not placed in the rack here.
            var moduleItem = CreateModuleItem(device, devicePart);
            SetHeadModuleItemProperties(device, moduleItem);
            AddAccessories(device, devicePart, moduleItem, exportAccessories);
            elements.Add(moduleItem);

            rackItem.InternalElement = elements.ToArray();
            return rackItem.Yield();
        }

        /// <summary>
        /// Each of the three values overrides the module's own only when non-empty; a property that
        /// is missing or not a string reads as null through the as cast and is skipped.
        /// </summary>
        private static void SetHeadModuleItemProperties(Graph.Device device, IDeviceItem moduleItem)
        {
            var headModuleTypeIdentifier = AutomationMlStructureHelper.GetAutomationMlGsdHeadModuleIdentifierProperty(device);
            var headModuleName = device.GetProperty("AutomationMlGsdHeadModuleName") as string;
            var headModuleTypeName = device.GetProperty("AutomationMlGsdHeadModuleTypeName") as string;

            if (!string.IsNullOrEmpty(headModuleTypeIdentifier))
            {
                moduleItem.TypeIdentifier = headModuleTypeIdentifier;
            }
            if (!string.IsNullOrEmpty(headModuleName))
            {
                moduleItem.Name = headModuleName;
            }

            if (!string.IsNullOrEmpty(headModuleTypeName))
            {
                moduleItem.TypeName = headModuleTypeName;
            }

            // The device item type is set to HeadModule in every case, whatever the properties
            // hold.
            moduleItem.DeviceItemType = "HeadModule";
        }
    }
}
