/*
 * Plugs an imported device's items onto the first rack of the target device. AddRackWithItems
 * takes one of two paths. When the imported type identifier contains the mapped device type, it
 * plugs only the first item, with its position forced to 1 for a CPU and 0 otherwise. Otherwise it
 * plugs the child items of every top-level element. CreateAndPlugDeviceItems skips unresolvable
 * items and server modules, and shifts slots down by one when the item set contains a CPU. It also
 * adds a bus adapter accessory to head modules, builds interfaces other than "CM DP Master/Slave",
 * and gives a CPU's interface of that type its own article at slot 1.
 */
namespace Cyravex.SelectionTool.Platform.AutomationMl.Import.Devices
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Base.Services;

    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Business.SelectionTool.Services;
    using Cyravex.Business.SelectionTool.Specific.IoSystems.Sp;

    using Cyravex.Collections;

    using Helpers;

    using Model;
    using Model.Abstract;
    using Model.AutomationMl;
    using Device = Cyravex.Business.SelectionTool.Model.Device;

    internal class Et200SpDeviceImportConverter : DeviceImportConverterBase
    {
        public Et200SpDeviceImportConverter(
            ISolutionGraph localSolutionGraph,
            IProductService productService,
            IAccessoryTypeService accessoryTypeService,
            IDeviceFactoryService deviceFactoryService,
            IAutomationProject automationProject,
            String deviceTypeId) : base(localSolutionGraph, productService, accessoryTypeService, deviceFactoryService, automationProject, deviceTypeId)
        {
        }
        
        /// <summary>
        /// The bus adapter is the first item with a non-empty type identifier under the head
        /// module's first communication interface. If there is no such item, or it has no article,
        /// nothing is added.
        /// </summary>
        private void AddBusAdapterArticle(IDeviceItem headModuleDeviceItem, Article imModule)
        {
            String mlfb = imModule.Mlfb;

            // The null-conditional operator makes a head module without any communication
            // interface yield null here instead of throwing.
            var busAdapterDeviceItem = headModuleDeviceItem.Elements
                .OfType<ICommunicationInterface>().FirstOrDefault()?.Elements
                .OfType<IDeviceItem>().FirstOrDefault(item => !String.IsNullOrEmpty(item.TypeIdentifier));

            if (!(busAdapterDeviceItem is IDeviceItem))
            {
                return;
            }

            Article busAdapterArticle = TstStructureHelper.GetDeviceItemArticle(busAdapterDeviceItem);

            if (null == busAdapterArticle)
            {
                return;
            }

            // If the head module's Mlfb is known to the product service, the adapter is added
            // through the device factory by its Mlfb. Otherwise an accessory is created directly
            // and attached through the solution graph.
            if (ProductService.CheckMlfbExists(mlfb, EditionsFilterMode.None))
            {
                // Yield().Select wraps the single adapter Mlfb into the sequence AddAccessories
                // takes.
                DeviceFactory.AddAccessories(imModule, busAdapterArticle.Yield().Select(buArticle => buArticle.Mlfb));
            }
            else
            {
                Accessory accessory = SolutionFactory.CreateAccessory(busAdapterArticle.Mlfb);
                ArticleHelper.AddAccessory(LocalSolutionGraph, imModule, new[] { accessory });
            }
        }

        protected override void AddRackWithItems(IDevice automationDevice, Device tstDevice)
        {
            List<AutomationMlModelBase> elements = automationDevice.Elements.ToList();
            Rack rack = DeviceHelper.GetRacks(LocalSolutionGraph, tstDevice).FirstOrDefault();

            if (rack == null)
            {
                return;
            }

            // Both branches plug onto the same single rack, and a missing rack stops the import
            // before either branch runs.
            if (IsOpenController(automationDevice, tstDevice))
            {
                IDeviceItem item = elements.OfType<IDeviceItem>().FirstOrDefault();

                if (item == null)
                {
                    return;
                }

                // The imported position is overwritten. The item is plugged on its own, so
                // containsCpu reflects only this item: if IsCpuDeviceItem treats it as a CPU,
                // position 1 becomes slot 0 after GetCorrectSlotPosition.
                item.PositionNumber = item.DeviceItemType == "CPU" ? 1 : 0;

                CreateAndPlugDeviceItems(item.Yield(), tstDevice, rack);
            }
            else
            {
                // Children of every element go onto the same rack, placed by their own position
                // numbers.
                foreach (AutomationMlModelBase element in elements)
                {
                    IEnumerable<IDeviceItem> rackItems = element.Elements.OfType<IDeviceItem>();
                    CreateAndPlugDeviceItems(rackItems, tstDevice, rack);
                }
            }
        }

        /// <summary>
        /// Last throws InvalidOperationException if no mapping has the device's type id. With
        /// several entries for that key, the last one is used.
        /// </summary>
        private Boolean IsOpenController(IDevice automationDevice, Device tstDevice)
        {
            return automationDevice.TypeIdentifier.Contains(
                AutomationMlMappings.DeviceTypes.Last(type => type.Key == tstDevice.DeviceTypeId).Value);
        }

        private static Boolean CheckDeviceItemsForCpu(IEnumerable<IDeviceItem> deviceItems)
        {
            return deviceItems.Any(IsCpuDeviceItem);
        }

        protected override void CreateAndPlugDeviceItems(IEnumerable<IDeviceItem> deviceItems, Device device, Rack rack)
        {
            IList<IDeviceItem> deviceItemList = deviceItems as IList<IDeviceItem> ?? deviceItems.ToList();

            // Computed once before the loop because it shifts every item's slot, not only the
            // CPU's.
            Boolean containsCpu = CheckDeviceItemsForCpu(deviceItemList);

            foreach (IDeviceItem deviceItem in deviceItemList)
            {
                Article deviceItemArticle = TstStructureHelper.GetDeviceItemArticle(deviceItem);

                // Items whose article Et200SpHelper identifies as a server module are not plugged
                // at all.
                if (deviceItemArticle == null || Et200SpHelper.IsServerModule(deviceItemArticle.Mlfb))
                {
                    continue;
                }

                Int32 slot = GetCorrectSlotPosition(deviceItem, containsCpu);

                Article article = CreateArticle(rack, slot.ToString(), deviceItem, deviceItemArticle.Mlfb);

                if (IsHeadModule(deviceItem))
                {
                    AddBusAdapterArticle(deviceItem, article);
                }

                IEnumerable<ICommunicationInterface> interfaces = TstStructureHelper.GetDeviceItemInterfaces(deviceItem);

                // Interfaces of this type are left out here because TryPlugDpDeviceItem gives them
                // their own article.
                BuildNetworkInterfacesAndPorts(device,
                    interfaces.Where(commInterface => commInterface.TypeName != "CM DP Master/Slave"),
                    article);

                TryPlugDpDeviceItem(
                    device,
                    rack,
                    deviceItem,
                    containsCpu);
            }
        }

        /// <summary>
        /// An item of type "CM DP Master/Slave" always yields slot 1. With a CPU in the set,
        /// position 3 becomes slot 2. Without one, position 3 stays 3.
        /// </summary>
        private static Int32 GetCorrectSlotPosition(IDeviceItem deviceItem, Boolean containsCpu)
        {
            if (deviceItem.TypeName == "CM DP Master/Slave")
            {
                return 1;
            }

            // If the imported project contains a cpu module, the positions have to be changed
            // Necessary because the imported Et200 Sp does not know of the head module in the tst and therefor misses a position
            Int32 slot = Convert.ToInt32(deviceItem.PositionNumber);
            slot = containsCpu ? slot - 1 : slot;

            return slot;
        }

        /// <summary>
        /// Both CPU items and items typed "HeadModule" receive the bus adapter accessory.
        /// </summary>
        private static Boolean IsHeadModule(IDeviceItem deviceItem)
        {
            Boolean isCpu = IsCpuDeviceItem(deviceItem);
            Boolean isIm = IsImDeviceItem(deviceItem);

            return isCpu || isIm;
        }

        private static Boolean IsImDeviceItem(IDeviceItem deviceItem)
        {
            // A null or empty type is never treated as a head module.
            if(String.IsNullOrEmpty(deviceItem.DeviceItemType))
            {
                return false;
            }

            return deviceItem.DeviceItemType == "HeadModule";
        }

        /// <summary>
        /// Only CPU items are handled, and only the first of their interfaces with type name "CM DP
        /// Master/Slave". Its article is created at slot 1, and that interface's own interfaces are
        /// built onto it.
        /// </summary>
        private void TryPlugDpDeviceItem(Device device, Rack rack, IDeviceItem deviceItem, Boolean containsCpu)
        {
            if(!IsCpuDeviceItem(deviceItem))
            {
                return;
            }

            ICommunicationInterface fsocInterface = deviceItem.Elements.OfType<ICommunicationInterface>()
                .FirstOrDefault(p => p.TypeName == "CM DP Master/Slave");

            if (fsocInterface == null)
            {
                return;
            }

            // An interface that does not resolve to an article is skipped.
            // Unlike the S variant, no slot is inserted here.
            Article fsocArticle = TstStructureHelper.GetDeviceItemArticle(fsocInterface);

            if (fsocArticle == null)
            {
                return;
            }
            // The interface was selected by its type name, so this always returns 1, whatever
            // containsCpu is.
            Int32 slot = GetCorrectSlotPosition(fsocInterface, containsCpu);

            Article article = CreateArticle(rack, slot.ToString(), fsocInterface, fsocArticle.Mlfb);

            // The server module also has communication interfaces, which is why fsocInterface is used here
            IEnumerable<ICommunicationInterface> interfaces = TstStructureHelper.GetDeviceItemInterfaces(fsocInterface);
            BuildNetworkInterfacesAndPorts(device, interfaces, article);
        }
    }
}
