/*
 * Fills the first rack of an already created device from the first child element of the
 * AutomationML device. A fixed article is placed in the rack's first slot, then each device item
 * with an article goes into the slot whose zero-padded name matches its position number. Each
 * placed article gets network interfaces and ports from the base class, then the factory's default
 * accessories.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific.IoSystems.Isp;
using Cyravex.Collections;
using Cyravex.SelectionTool.Platform.AutomationMl.Helpers;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Abstract;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMl;
using Device = Cyravex.Business.SelectionTool.Model.Device;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Import.Devices
{
    internal class Et200IspDeviceImportConverter : DeviceImportConverterBase
    {
        public Et200IspDeviceImportConverter(ISolutionGraph localSolutionGraph, IProductService productService, IAccessoryTypeService accessoryTypeService, IDeviceFactoryService deviceFactoryService, IAutomationProject automationProject, string deviceTypeId)
            : base(localSolutionGraph, productService, accessoryTypeService, deviceFactoryService, automationProject, deviceTypeId)
        {

        }

        private void AddDefaultPowerSupply(Slot slot)
        {
            var newArticle = SolutionFactory.CreateModule("6ES7138-7EA01-0AA0");
            SlotHelper.AddArticle(LocalSolutionGraph, slot, newArticle);
            SolutionProductHelper.SetNetworkInterfacesAndPortsToArticle(newArticle, LocalSolutionGraph, ProductService);
        }

        protected override void AddRackWithItems(IDevice automationDevice, Device tstDevice)
        {
            // Only the first element of the device and the first rack are used; if either is
            // missing, nothing is imported.
            var deviceBase = automationDevice.Elements.FirstOrDefault();
            if (null == deviceBase) return;

            var rack = DeviceHelper.GetRacks(LocalSolutionGraph, tstDevice).FirstOrDefault();
            if (null == rack) return;

            var deviceItems = deviceBase.Elements.OfType<IDeviceItem>();
            CreateAndPlugDeviceItems(deviceItems, tstDevice, rack);
        }

        protected override void CreateAndPlugDeviceItems(IEnumerable<IDeviceItem> deviceItems, Device device, Rack rack)
        {
            var slots = RackHelper.GetSlots(LocalSolutionGraph, rack).ToList();

            // Requires at least one slot, since First throws on an empty list; the fixed article
            // is placed before any device item.
            AddDefaultPowerSupply(slots.First());

            foreach (var deviceItem in deviceItems)
            {
                var slotPositionNumber = deviceItem.PositionNumber;
                var slotName = TstStructureHelper.GetPreZeroFilledSlotName(slotPositionNumber);

                var article = TstStructureHelper.GetDeviceItemArticle(deviceItem);
                // Items with no article, or whose slot name matches no slot, are skipped without
                // error.
                if (null == article) continue;

                var slot = slots.FirstOrDefault(s => s.Name == slotName);
                if (null == slot) continue;

                var deviceItemArticle = CreateArticle(rack, slot.Name, deviceItem, article.Mlfb);

                // For an interface module, the item itself is cast and used as the single
                // communication interface; otherwise its interface elements are collected.
                var interfaces = Helper.IsInterfaceModule(ProductService, deviceItemArticle.Mlfb) ? ((ICommunicationInterface)deviceItem).Yield() : TstStructureHelper.GetDeviceItemInterfaces(deviceItem);

                BuildNetworkInterfacesAndPorts(device, interfaces, deviceItemArticle);
                // Default accessories are added after interfaces and ports are built.
                DeviceFactory.AddDefaultAccessories(deviceItemArticle);
            }
        }
    }
}
