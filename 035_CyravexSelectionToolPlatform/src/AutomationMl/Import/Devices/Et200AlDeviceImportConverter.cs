/*
 * Builds the target device's rack contents from an imported device. Rack items and racks are
 * matched by their position in their lists. AddRackWithItems reads the racks from the solution
 * graph. It plugs the first child of rack item 0 as the interface module onto racks[0], then plugs
 * the children of each later rack item onto the rack before it in the list.
 * CreateAndPlugDeviceItems turns each item with a resolvable article into an article at the item's
 * own position number and builds its communication interfaces onto that article.
 */
namespace Cyravex.SelectionTool.Platform.AutomationMl.Import.Devices
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Base.Services;

    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Business.SelectionTool.Services;

    using Cyravex.Collections;

    using Helpers;

    using Model.Abstract;
    using Model.AutomationMl;
    using Device = Cyravex.Business.SelectionTool.Model.Device;

    internal class Et200AlDeviceImportConverter : DeviceImportConverterBase
    {
        public Et200AlDeviceImportConverter(
            ISolutionGraph localSolutionGraph,
            IProductService productService,
            IAccessoryTypeService accessoryTypeService,
            IDeviceFactoryService deviceFactoryService,
            IAutomationProject automationProject,
            String deviceTypeId) : base(localSolutionGraph, productService, accessoryTypeService, deviceFactoryService, automationProject, deviceTypeId)
        {
        }

        /// <summary>
        /// Rack item i (for i ≥ 1) maps to racks[i - 1], so rack items 0 and 1 both feed racks[0].
        /// For example, with three rack items and two racks, the interface module and item 1's
        /// children go to racks[0] and item 2's children go to racks[1]. The loop therefore needs
        /// at least itemCount - 1 racks.
        /// </summary>
        protected override void AddRackWithItems(IDevice automationDevice,
            Device tstDevice)
        {
            List<Rack> racks = DeviceHelper.GetRacks(
                LocalSolutionGraph,
                tstDevice,
                false).ToList();

            // Returning here also keeps racks[0] below from being read on an empty list.
            if (!racks.Any())
            {
                return;
            }

            List<IDeviceItem> rackItems = automationDevice.Elements.OfType<IDeviceItem>().ToList();

            Int32 itemCount = rackItems.Count;

            // Add an Article for the interface module, this is always on index 0 for ET200al
            DeviceItem interfaceModuleItem = GetInterfaceModuleItemFromRacks(rackItems);

            // The pattern test is false for null, so the interface module is plugged only when the
            // first rack item has a first child that is a DeviceItem.
            if(interfaceModuleItem is DeviceItem)
            {
                CreateAndPlugDeviceItems(interfaceModuleItem.Yield(), tstDevice, racks[0]);
            }

            // Index is used for mapping the i/o devices with the correct rack items
            for (Int32 index = 1; index < itemCount; index++)
            {
                IDeviceItem rackItem = rackItems[index];

                IEnumerable<IDeviceItem> ioDevices = rackItem.Elements.OfType<IDeviceItem>();

                // The rack array is 0 based, therefore use index - 1 (so we get the first rack on index 1)
                CreateAndPlugDeviceItems(ioDevices, tstDevice, racks[index - 1]);
            }
        }

        /// <summary>
        /// Items whose article cannot be resolved are skipped. The others keep their imported
        /// PositionNumber as the slot, with no shift.
        /// </summary>
        protected override void CreateAndPlugDeviceItems(IEnumerable<IDeviceItem> deviceItems,
            Device device,
            Rack rack)
        {
            foreach (IDeviceItem deviceItem in deviceItems)
            {
                Article deviceItemArticle = TstStructureHelper.GetDeviceItemArticle(deviceItem);

                if (deviceItemArticle == null)
                {
                    continue;
                }

                Int32 positionNumber = deviceItem.PositionNumber;
                Article article = CreateArticle(
                    rack,
                    positionNumber.ToString(),
                    deviceItem,
                    deviceItemArticle.Mlfb);

                IEnumerable<ICommunicationInterface> commInterface = TstStructureHelper.GetDeviceItemInterfaces(deviceItem);
                BuildNetworkInterfacesAndPorts(device, commInterface, article);
            }
        }

        /// <summary>
        /// Returns null when there are no rack items or the first one has no child items. It also
        /// returns null when that first child is an IDeviceItem of another type, because the as
        /// cast fails.
        /// </summary>
        private static DeviceItem GetInterfaceModuleItemFromRacks(IList<IDeviceItem> rackItems)
        {
            if (!rackItems.Any())
            {
                return null;
            }

            IDeviceItem firstDeviceItem = rackItems.First();

            if(!firstDeviceItem.Elements.OfType<IDeviceItem>().Any())
            {
                return null;
            }

            return firstDeviceItem.Elements.OfType<IDeviceItem>().First() as DeviceItem;
        }
    }
}
