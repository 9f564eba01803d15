/*
 * Plugs the child items of an imported device's first element onto the first rack of the target
 * device. Before plugging, CreateAndPlugDeviceItems decides once for the whole item set whether a
 * CPU is present, and that flag shifts the slot of every item. Each item with a resolvable article
 * becomes an article at its adjusted slot and gets its non-DP interfaces built. For a CPU item,
 * TryPlugDpDeviceItem then turns its first DP interface into a separate article at slot 1, moves
 * that article into a newly inserted slot and builds the interface's own interfaces onto it.
 */
namespace Cyravex.SelectionTool.Platform.AutomationMl.Import.Devices
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Base.Services;

    using Cyravex.Business.SelectionTool.Specific.IoSystems.S;

    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Business.SelectionTool.Services;

    using Cyravex.Collections;

    using Helpers;

    using Model.Abstract;
    using Model.AutomationMl;
    using Device = Cyravex.Business.SelectionTool.Model.Device;

    internal class Et200SDeviceImportConverter : DeviceImportConverterBase
    {
        public Et200SDeviceImportConverter(
            ISolutionGraph localSolutionGraph,
            IProductService productService,
            IAccessoryTypeService accessoryTypeService,
            IDeviceFactoryService deviceFactoryService,
            IAutomationProject automationProject,
            String deviceTypeId) : base(localSolutionGraph, productService, accessoryTypeService, deviceFactoryService, automationProject, deviceTypeId)
        {
        }

        /// <summary>
        /// Only the first element of the imported device is read. A missing element or a missing
        /// rack ends the import of items without an error.
        /// </summary>
        protected override void AddRackWithItems(IDevice automationDevice, Device tstDevice)
        {
            AutomationMlModelBase firstElement = automationDevice.Elements.FirstOrDefault();

            if (firstElement == null)
            {
                return;
            }

            Rack rack = DeviceHelper.GetRacks(LocalSolutionGraph, tstDevice).FirstOrDefault();

            if (rack == null)
            {
                return;
            }

            IEnumerable<IDeviceItem> automationDevices = firstElement.Elements.OfType<IDeviceItem>();

            CreateAndPlugDeviceItems(automationDevices, tstDevice, rack);
        }

        /// <summary>
        /// True if the product service recognises any article's Mlfb as a CPU module.
        /// </summary>
        private bool CheckArticlesForCpu(IEnumerable<Article> articles)
        {
            return articles.Any(art => Cyravex.Business.SelectionTool.Specific.IoSystems.S.Helper.IsCpuModule(ProductService, art.Mlfb));
        }

        protected override void CreateAndPlugDeviceItems(IEnumerable<IDeviceItem> deviceItems, Device device, Rack rack)
        {
            // Materialising once lets the items be enumerated for the article lookup, the CPU
            // check and the loop without rerunning the source query.
            IList<IDeviceItem> tstDeviceItems = deviceItems as IList<IDeviceItem> ?? deviceItems.ToList();
            IEnumerable<Article> articles = AutomationMlStructureHelper.GetDeviceItemArticles(ProductService, tstDeviceItems);
            // A CPU is detected either through the catalogue check on the articles or by an item
            // typed "CPU". The flag is computed before the loop because it changes the slot of
            // every item, not only the CPU's.
            Boolean containsCpu = CheckArticlesForCpu(articles) || tstDeviceItems.Any(p => p.DeviceItemType == "CPU");

            foreach (IDeviceItem deviceItem in tstDeviceItems)
            {
                Article deviceItemArticle = TstStructureHelper.GetDeviceItemArticle(deviceItem);

                if (deviceItemArticle == null)
                {
                    continue;
                }

                Int32 slot = GetCorrectSlotPosition(deviceItem, containsCpu);

                Article article = CreateArticle(rack, slot.ToString(), deviceItem, deviceItemArticle.Mlfb);

                IEnumerable<ICommunicationInterface> interfaces = TstStructureHelper.GetDeviceItemInterfaces(deviceItem);

                // DP interfaces are left out here because TryPlugDpDeviceItem gives them their own
                // article and builds their interfaces there.
                BuildNetworkInterfacesAndPorts(device,
                    interfaces.Where(commInterface => commInterface.TypeName != "DP"),
                    article);

                TryPlugDpDeviceItem(
                    device,
                    rack,
                    deviceItem,
                    containsCpu);
            }
        }

        /// <summary>
        /// A "DP" type name always yields slot 1. Without a CPU the imported position is used as
        /// is. With a CPU, position 5 becomes 5 - 2 = 3 and then 2, while position 2 becomes 0 and
        /// is not decremented further.
        /// </summary>
        private static Int32 GetCorrectSlotPosition(IDeviceItem deviceItem, Boolean containsCpu)
        {
            if (deviceItem.TypeName == "DP")
            {
                return 1;
            }

            // If the imported project contains a cpu module, the positions have to be changed
            // Necessary because the imported Et200s does not know of the server module in the tst and therefor misses a position
            Int32 slot = Convert.ToInt32(deviceItem.PositionNumber);
            slot = containsCpu ? slot - 2 : slot;

            if (containsCpu && slot != 0)
            {
                slot--;
            }

            return slot;
        }

        /// <summary>
        /// Inserts a fresh slot at the position of the article's current slot and re-plugs the
        /// article into that new slot.
        /// </summary>
        private void ReAddSlot(Rack rack, Slot slot, Article article)
        {
            // The server module is not in the tst data, first add it, then delete it and plug in the new article afterwards
            Slot serverModuleSlot = new Slot();
            RackHelper.InsertSlot(LocalSolutionGraph, rack, slot.SlotPositionInRack, serverModuleSlot, false);
            SlotHelper.RePlug(LocalSolutionGraph, serverModuleSlot, article);
        }

        /// <summary>
        /// Only CPU items are handled, and only the first of their interfaces whose type name is
        /// "DP".
        /// </summary>
        private void TryPlugDpDeviceItem(Device device, Rack rack, IDeviceItem deviceItem, Boolean containsCpu)
        {
            if(!IsCpuDeviceItem(deviceItem))
            {
                return;
            }

            ICommunicationInterface dpCommInterface = deviceItem
                .Elements.OfType<ICommunicationInterface>()
                .FirstOrDefault(p => p.TypeName == "DP");

            if (dpCommInterface == null)
            {
                return;
            }

            // A DP interface that does not resolve to an article is skipped.
            Article dpArticle = TstStructureHelper.GetDeviceItemArticle(dpCommInterface);

            if (dpArticle == null)
            {
                return;
            }

            // The interface was selected by the type name "DP", so this always returns 1, whatever
            // containsCpu is.
            Int32 slot = GetCorrectSlotPosition(dpCommInterface, containsCpu);

            Article article = CreateArticle(rack, slot.ToString(), dpCommInterface, dpArticle.Mlfb);

            // The slot is read after CreateArticle so that ReAddSlot can insert the new slot at
            // the same position in the rack.
            Slot articleSlot = ArticleHelper.GetSlot(LocalSolutionGraph, article);

            ReAddSlot(rack, articleSlot, article);

            // The server module also has communication interfaces, which is why dpCommInterface is used here
            IEnumerable<ICommunicationInterface> interfaces = TstStructureHelper.GetDeviceItemInterfaces(dpCommInterface);

            BuildNetworkInterfacesAndPorts(device, interfaces, article);
        }
    }
}
