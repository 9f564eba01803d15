/*
 * Exports a wireless access point device to AutomationML, provided its articles include one in the
 * ScalanceW article group. The first such article sets the device's type identifier. It also backs
 * a single rail rack at position 0, which holds one module item with its accessories. Without such
 * an article the device is still created, but it keeps the factory's type identifier and no rack
 * items are exported.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections;
using Cyravex.SelectionTool.Platform.AutomationMl.Helpers;
using Cyravex.SelectionTool.Platform.AutomationMl.Model;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMl;
using Device = Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMl.Device;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Export.Devices
{
    using Graph = Cyravex.Business.SelectionTool.Model;

    /// <summary>
    /// Represents device informations which can be converted to AutomationML objects.
    /// </summary>
    internal class IwlanExportConverter : ExportConverterBase
    {
        private const string CentralRackName = "SCALANCE W rack";
        private const int CentralRackNumber = 0;

        public IwlanExportConverter(ISolutionGraph solutionGraph, IProductService productService, ProfibusSystemCounter profibusSystemCounter)
            : base(solutionGraph, productService, profibusSystemCounter)
        {
        }

        /// <summary>
        /// The rack's type identifier is looked up from the article's Mlfb through the product
        /// service. Its name, type name and position are fixed.
        /// </summary>
        private DeviceItem CreateRackItem(Article article)
        {
            var rackItem = AutomationMlFactory.CreateDeviceItem(CentralRackName);
            rackItem.TypeIdentifier = AutomationMlStructureHelper.GetAmlRackTypeIdentifier(article.Mlfb, ProductService);
            rackItem.TypeName = "Rail";
            rackItem.PositionNumber = CentralRackNumber;
            return rackItem;
        }

        public override Device CreateDevice(Graph.Device device)
        {
            // A null device is rejected with an AutomationMlException rather than reaching the
            // factory.
            if (null == device)
            {
                throw new AutomationMlException("Device is not set.");
            }

            var aDevice = AutomationMlFactory.CreateDevice(device);

            AutomationMlAttributesHelper.AddDevicePropertyValues(aDevice, device.DeviceTypeId);

            var scalanceWDevice = GetScalanceWDevice(device);
            // When no ScalanceW article exists, TypeIdentifier stays as set by the factory and
            // property helpers.
            if (null != scalanceWDevice)
            {
                aDevice.TypeIdentifier = AutomationMlStructureHelper.GetAmlDeviceTypeIdentifier(scalanceWDevice.Mlfb, ProductService);
            }

            return aDevice;
        }

        protected override IEnumerable<DeviceItem> GetRackDeviceItems(Graph.Device device, bool exportAccessories)
        {
            var devicePart = GetScalanceWDevice(device);
            if (null == devicePart)
            {
                // An empty sequence means this device contributes no rack at all, unlike
                // OtherDeviceExportConverter, which still emits an empty rack.
                return Enumerable.Empty<DeviceItem>();
            }

            var rackItem = CreateRackItem(devicePart);
            var elements = rackItem.Elements.ToList();

            var moduleItem = CreateModuleItem(device, devicePart);
            AddAccessories(device, devicePart, moduleItem, exportAccessories);
            elements.Add(moduleItem);

            rackItem.InternalElement = elements.ToArray();
            return rackItem.Yield();
        }

        /// <summary>
        /// Takes the first article from GetArticles that the product service reports as a member of
        /// the ScalanceW group, or null if none matches.
        /// </summary>
        private Article GetScalanceWDevice(Graph.Device device)
        {
            return (from art in SolutionGraph.GetArticles(device)
                    where ProductService.IsMemberOfArticleGroup(art.Mlfb, "ScalanceW")
                    select art).FirstOrDefault();
        }
    }
}
