/*
 * Imports the rack structure of an AutomationML device into a selection-tool device. It first tops
 * up the device's racks to match the number of rack models. It then walks each rack model's device
 * items, creating an article at each item's position number and building that article's network
 * interfaces and ports. Nested device items under a created article are not plugged into slots;
 * they are added to it as accessories by their Mlfb. Items whose article cannot be resolved are
 * skipped at both levels, and racks are paired with rack models purely by list index.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections;
using Cyravex.SelectionTool.Platform.AutomationMl.Helpers;
using Cyravex.SelectionTool.Platform.AutomationMl.Model;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Abstract;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMl;
using Device = Cyravex.Business.SelectionTool.Model.Device;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Import.Devices
{
    internal class DefaultDeviceImportConverter : DeviceImportConverterBase
    {
        public DefaultDeviceImportConverter(ISolutionGraph localSolutionGraph, IProductService productService, IAccessoryTypeService accessoryTypeService,
            IDeviceFactoryService deviceFactoryService, IAutomationProject automationProject, string deviceTypeId) :
            base(localSolutionGraph, productService, accessoryTypeService, deviceFactoryService, automationProject, deviceTypeId)
        {
           
        }

        /// <summary>
        /// Calls DeviceFactory.AddRackWithSlots once for each missing rack, counting from the
        /// device's current rack count up to the required count. For example, 1 existing rack and 3
        /// required gives two calls, while 3 or more existing racks gives none, because racks are
        /// never removed here.
        /// </summary>
        private void AddMissingRacks(Device device, int requiredRackCount)
        {
            for (int rackIndex = GetRackCount(device); rackIndex < requiredRackCount; rackIndex++)
            {
                DeviceFactory.AddRackWithSlots();
            }
        }

        protected override void AddRackWithItems(IDevice automationDevice, Device device)
        {
            List<AutomationMlModelBase> rackModels = automationDevice.Elements.ToList();
            int rackModelCount = rackModels.Count;

            // Runs before the racks are read, so the list below has an entry for each rack model
            // index that the loop uses.
            AddMissingRacks(device, rackModelCount);

            List<Rack> tstRacks = DeviceHelper.GetRacks(LocalSolutionGraph, device).ToList();
            // A device that still has no racks gets no items at all, even when the model has rack
            // elements.
            if(!tstRacks.Any())
            {
                return;
            }          

            for (int i = 0; i < rackModelCount; i++)
            {
                IEnumerable<IDeviceItem> deviceItems = rackModels[i].Elements.OfType<IDeviceItem>();

                CreateAndPlugDeviceItems(deviceItems, device, tstRacks[i]);
            }
        }

        /// <summary>
        /// Each nested item with a resolvable article is added to the parent article as an
        /// accessory, one Mlfb per call. Deeper nested items under these items are not visited.
        /// </summary>
        protected void CreateAndPlugAccessoryItems(IEnumerable<IDeviceItem> deviceItems, Article article)
        {
            foreach (IDeviceItem deviceItem in deviceItems)
            {
                Article deviceItemArticle = deviceItem.GetDeviceItemArticle();

                if (null == deviceItemArticle)
                {
                    continue;
                }
              
                DeviceFactory.AddAccessories(article, deviceItemArticle.Mlfb.Yield());
            }
        }

        protected override void CreateAndPlugDeviceItems(IEnumerable<IDeviceItem> deviceItems, Device device, Rack rack)
        {
            foreach (IDeviceItem deviceItem in deviceItems)
            {
                Article deviceItemArticle = deviceItem.GetDeviceItemArticle();

                if (null == deviceItemArticle)
                {
                    continue;
                }

                int positionNumber = deviceItem.PositionNumber;
                Article article = CreateArticle(rack, positionNumber.ToString(), deviceItem, deviceItemArticle.Mlfb);

                IEnumerable<ICommunicationInterface> communicationInterfaces = deviceItem.GetDeviceItemInterfaces();
                BuildNetworkInterfacesAndPorts(device, communicationInterfaces, article);

                List<IDeviceItem> submoduleItems = deviceItem.Elements.OfType<IDeviceItem>().ToList();

                // Only items that actually have nested device items go through the accessory step.
                if(submoduleItems.Any())
                {
                    CreateAndPlugAccessoryItems(submoduleItems, article);                  
                }
            }
        }
    }
}
