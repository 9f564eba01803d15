/*
 * Turns the device items of an imported AutomationML device into articles plugged into one or two
 * racks of the local solution graph. CreateAndPlugDeviceItems first decides whether a second rack
 * is needed. AddDeviceItems then walks the items in list order. For each item it picks a rack and
 * slot through GetCorrectSlotPosition, creates the article and builds its network interfaces and
 * ports. Temperature accessories depend on the head module article found earlier in that same
 * walk, so item order matters.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific.IoSystems.Siplus_Hcs;
using Cyravex.SelectionTool.Platform.AutomationMl.Helpers;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Abstract;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Import.Devices
{
    internal class Hcs4200DeviceImportConverter : BaseHcsDeviceImportConverter
    {
        /// <summary>
        /// Position numbers below MainRackCount stay on the main rack with their own number. Higher
        /// positions go to the second rack, shifted down by SecondRackCount; for example, position
        /// 15 becomes slot position 3.
        /// </summary>
        private const int MainRackCount = 14;
        private const int SecondRackCount = 12;

        public Hcs4200DeviceImportConverter(ISolutionGraph localSolutionGraph, IProductService productService,
            IAccessoryTypeService accessoryTypeService, IDeviceFactoryService deviceFactoryService,
            IAutomationProject automationProject, string deviceTypeId) : base(localSolutionGraph, productService,
            accessoryTypeService, deviceFactoryService, automationProject, deviceTypeId)
        {
        }

        /// <summary>
        /// The headModule variable carries state across iterations. Each item's temperature
        /// accessories are added against the last head module article created earlier in the list,
        /// or against the DummyMlfb placeholder if no head module has come yet. Items without an
        /// article get their accessories but are otherwise skipped.
        /// </summary>
        private void AddDeviceItems(Device device, Rack mainRack, Rack secondRack,
            IEnumerable<IDeviceItem> deviceItemList)
        {
            var headModule = new Article(DummyMlfb);
            foreach (var deviceItem in deviceItemList)
            {
                AddTemperatureAccessories(deviceItem, headModule);

                var article = TstStructureHelper.GetDeviceItemArticle(deviceItem);
                if (null == article)
                {
                    continue;
                }

                ReplaceCimMlfbs(deviceItem, article);

                // GetCorrectSlotPosition always builds an association. An empty slot name is
                // passed on to CreateArticle when no slot matches the computed position.
                var slotRackAssociation = GetCorrectSlotPosition(deviceItem, mainRack, secondRack) ??
                                          new SlotRackAssociation(string.Empty, mainRack);
                var articleWithoutCim = CreateArticle(slotRackAssociation.Rack,
                    slotRackAssociation.SlotPosition, deviceItem, article.Mlfb);

                // The head module article is stored only after its own accessories were added, so
                // it serves the items that follow it.
                if (TstStructureHelper.IsHeadModule(deviceItem))
                {
                    headModule = articleWithoutCim;
                }

                var interfaces = TstStructureHelper.GetDeviceItemInterfaces(deviceItem);
                BuildNetworkInterfacesAndPorts(device, interfaces, articleWithoutCim);
            }
        }

        /// <summary>
        /// Returns null when 14 or fewer items exist and none has position 14 or above.
        /// </summary>
        private Rack AddRackIfNecessary(IEnumerable<IDeviceItem> deviceItemList, Device device)
        {
            // This runs on the materialised list from CreateAndPlugDeviceItems, so Count and Any
            // do not enumerate the source twice. An item at position 14 or higher forces the
            // second rack even with few items, which keeps secondRack non-null whenever
            // GetCorrectSlotPosition needs it.
            return deviceItemList.Count() > MainRackCount ||
                   deviceItemList.Any(item => item.PositionNumber >= MainRackCount)
                ? Helper.CreateRackAndSlotsForHcs4200WithoutCim(device, LocalSolutionGraph, ProductService)
                : null;
        }

        /// <summary>
        /// Uses the first element of the AutomationML device as the instance and the first rack of
        /// the target device. If either is missing, nothing is plugged and no error is raised.
        /// </summary>
        protected override void AddRackWithItems(IDevice automationDevice, Device tstDevice)
        {
            var automationInstance = automationDevice.Elements.FirstOrDefault();
            if (null == automationInstance)
            {
                return;
            }

            var rack = LocalSolutionGraph.GetRacks(tstDevice).FirstOrDefault();
            if (null == rack)
            {
                return;
            }

            var items = automationInstance.Elements.OfType<IDeviceItem>();
            CreateAndPlugDeviceItems(items, tstDevice, rack);
        }

        /// <summary>
        /// The second rack must exist before AddDeviceItems runs, because slot lookup reads the
        /// slots of that rack.
        /// </summary>
        protected override void CreateAndPlugDeviceItems(IEnumerable<IDeviceItem> deviceItems, Device device, Rack rack)
        {
            var deviceItemList = deviceItems.ToList();
            var secondRack = AddRackIfNecessary(deviceItemList, device);
            AddDeviceItems(device, rack, secondRack, deviceItemList);
        }

        /// <summary>
        /// SingleOrDefault throws if the rack has two slots with the same position, and yields an
        /// empty name if none matches.
        /// </summary>
        private SlotRackAssociation GetCorrectSlotPosition(IDeviceItem deviceItem, Rack mainRack, Rack secondRack)
        {
            var isMainRackItem = deviceItem.PositionNumber < MainRackCount;
            var rackToTakeSlotsOutOf = isMainRackItem ? mainRack : secondRack;
            var deviceItemPositionNumber = isMainRackItem
                ? deviceItem.PositionNumber
                : deviceItem.PositionNumber - SecondRackCount;

            // Head modules sit one slot further on. For example, a head module at position 2 on
            // the main rack is looked up at slot position 3.
            if (TstStructureHelper.IsHeadModule(deviceItem))
            {
                deviceItemPositionNumber += 1;
            }

            var slotName = LocalSolutionGraph.GetSlots(rackToTakeSlotsOutOf)
                .SingleOrDefault(p => p.SlotPositionInRack == deviceItemPositionNumber)?.Name ?? string.Empty;

            return new SlotRackAssociation(slotName, rackToTakeSlotsOutOf);
        }
    }
}
