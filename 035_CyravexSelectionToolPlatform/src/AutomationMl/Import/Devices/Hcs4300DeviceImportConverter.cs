/*
 * Converts the device items of an imported AutomationML device into articles plugged into a single
 * rack. CreateAndPlugDeviceItems first adds expansion articles to the device when there are more
 * items than the default CIM and POM modules cover. AddDeviceItems then walks the items in order:
 * it replaces CIM order numbers, resolves slot names, creates articles and builds network
 * interfaces and ports. Temperature accessories use the head module article found earlier in the
 * same walk.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.Platform.AutomationMl.Helpers;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Abstract;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Import.Devices
{
    internal class Hcs4300DeviceImportConverter : BaseHcsDeviceImportConverter
    {
        /// <summary>
        /// Together these count how many items the base configuration holds before expansion
        /// articles are needed. DefaultPomModules is a decimal so the division in
        /// CreateExpansionModulesIfNecessary is not truncated.
        /// </summary>
        private const int DefaultCimModules = 2;
        private static readonly decimal DefaultPomModules = 8;

        public Hcs4300DeviceImportConverter(ISolutionGraph localSolutionGraph, IProductService productService,
            IAccessoryTypeService accessoryTypeService, IDeviceFactoryService deviceFactoryService,
            IAutomationProject automationProject, string deviceTypeId) : base(localSolutionGraph, productService,
            accessoryTypeService, deviceFactoryService, automationProject, deviceTypeId)
        {
        }

        private void AddDeviceItems(Device device, Rack rack, IEnumerable<IDeviceItem> deviceItemList)
        {
            // This starts as a placeholder article and is replaced once the head module item is
            // processed. Items earlier in the list get their temperature accessories against the
            // placeholder.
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

                // No rack selection happens here. Every item goes to the rack passed in, and an
                // unmatched position yields an empty slot name.
                var slot = GetCorrectSlotPosition(deviceItem, rack);
                var articleWithoutCim = CreateArticle(rack, slot, deviceItem, article.Mlfb);

                if (TstStructureHelper.IsHeadModule(deviceItem))
                {
                    headModule = articleWithoutCim;
                }

                var interfaces = TstStructureHelper.GetDeviceItemInterfaces(deviceItem);
                BuildNetworkInterfacesAndPorts(device, interfaces, articleWithoutCim);
            }
        }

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

        protected override void CreateAndPlugDeviceItems(IEnumerable<IDeviceItem> deviceItems, Device device, Rack rack)
        {
            var deviceItemList = deviceItems.ToList();
            // Expansion articles are added before any item is plugged, so they are already on the
            // device when slot names are looked up through RackHelper.GetAllSlots.
            CreateExpansionModulesIfNecessary(deviceItemList, device);
            AddDeviceItems(device, rack, deviceItemList);
        }

        private void CreateExpansionModulesIfNecessary(IEnumerable<IDeviceItem> deviceItems, Device device)
        {
            // With 25 items this gives (25 - 2 - 8) / 8 = 1.875, which rounds up to 2 expansion
            // articles. With 10 items it gives 0. With fewer than 10 items the result is zero or
            // negative, and a negative count runs the loop zero times.
            var pomModules = Math.Ceiling((deviceItems.Count() - DefaultCimModules - DefaultPomModules) /
                                          DefaultPomModules);
            if (pomModules == 0)
            {
                return;
            }
            // If the device type has no article in the ExpansionModule group, no expansion
            // articles are added at all.
            var pomMlfb = GetExpansionModuleMlfb(device);
            if (pomMlfb == null)
            {
                return;
            }
            for (var i = 0; i < pomModules; i++)
            {
                // Each call adds one more copy of the same expansion article through the base
                // converter's factory.
                DeviceFactory.AddArticle(pomMlfb);
            }
        }

        private string GetCorrectSlotPosition(IDeviceItem deviceItem, Rack rack)
        {
            var slots = RackHelper.GetAllSlots(LocalSolutionGraph, rack);
            // Head modules are matched one position higher than their AutomationML position
            // number. SingleOrDefault throws if two slots share the position.
            var slot = TstStructureHelper.IsHeadModule(deviceItem)
                ? slots.SingleOrDefault(p => p.SlotPositionInRack == deviceItem.PositionNumber + 1)
                : slots.SingleOrDefault(p => p.SlotPositionInRack == deviceItem.PositionNumber);

            return null != slot ? slot.Name : string.Empty;
        }

        /// <summary>
        /// Returns the first article of the device type that belongs to the "ExpansionModule"
        /// group, or null when there is none.
        /// </summary>
        private string GetExpansionModuleMlfb(Device device)
        {
            return ProductService.GetArticlesForDeviceType(device.DeviceTypeId)
                .Where(mlfb => ProductService.IsMemberOfArticleGroup(mlfb, "ExpansionModule"))
                .FirstOrDefault();
        }
    }
}
