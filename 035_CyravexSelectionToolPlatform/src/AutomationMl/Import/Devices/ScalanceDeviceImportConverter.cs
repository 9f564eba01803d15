/*
 * Imports a device in one of two shapes, chosen by whether the device already has racks in the
 * local solution graph. With racks, rack models and racks are paired by index, and each item with
 * a resolvable article is created at its position number. Without racks, only the first device
 * item of the first model element is created, as a standalone article through the CreateArticle
 * overload that takes no rack. Both paths build network interfaces and ports for the created
 * article, and neither path visits nested items or adds racks.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Services;
using Cyravex.SelectionTool.Platform.AutomationMl.Helpers;
using Cyravex.SelectionTool.Platform.AutomationMl.Model;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Abstract;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMl;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Device = Cyravex.Business.SelectionTool.Model.Device;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Import.Devices
{
    internal class ScalanceDeviceImportConverter : DeviceImportConverterBase
    {
        #region Constructors

        public ScalanceDeviceImportConverter(ISolutionGraph localSolutionGraph, IProductService productService, IAccessoryTypeService accessoryTypeService, IDeviceFactoryService deviceFactoryService, IAutomationProject automationProject, string deviceTypeId) :
            base(localSolutionGraph, productService, accessoryTypeService, deviceFactoryService, automationProject, deviceTypeId)
        {

        }

        #endregion

        /// <summary>
        /// Pairs rack models and device racks by index; as no racks are added here, rack models
        /// beyond the device's racks are skipped.
        /// </summary>
        private void AddRackDeviceItems(IDevice automationDevice, Device device)
        {
            List<AutomationMlModelBase> rackModels = automationDevice.Elements.ToList();
            int rackModelCount = rackModels.Count;

            List<Rack> tstRacks = DeviceHelper.GetRacks(LocalSolutionGraph, device).ToList();
            // No racks means no items. AddRackWithItems only calls this method after
            // HasDeviceRacks has reported racks.
            if(!tstRacks.Any())
            {
                return;
            }

            // For example, with 3 rack models and 2 racks, i takes only the values 0 and 1.
            for (int i = 0; i < rackModelCount && i < tstRacks.Count; i++)
            {
                IEnumerable<IDeviceItem> deviceItems = rackModels[i].Elements.OfType<IDeviceItem>();
                
                CreateAndPlugDeviceItems(deviceItems, device, tstRacks[i]);
            }
        }

        protected override void AddRackWithItems(IDevice automationDevice, Device device)
        {
            // The rack check alone decides the path: a device with racks never takes the
            // single-article path, even when the model holds just one item.
            if (TstStructureHelper.HasDeviceRacks(LocalSolutionGraph, device))
            {
                AddRackDeviceItems(automationDevice, device);
                return;
            }

            AddSingleArticleDeviceItems(automationDevice, device);
        }

        private void AddSingleArticleDeviceItems(IDevice automationDevice, Device device)
        {
            AutomationMlModelBase singleArticleModel = automationDevice.Elements.FirstOrDefault();
            
            // The null-conditional stops an empty element list from throwing. A missing model and
            // a model without device items both end at the check below with nothing created.
            IDeviceItem signleDeviceItem = singleArticleModel?.Elements.OfType<IDeviceItem>().FirstOrDefault();

            if (null == signleDeviceItem)
            {
                return;
            }

            CreateAndPlugSingleDeviceItem(signleDeviceItem, device);
        }     

        /// <summary>
        /// Unlike the default converter, nested items of each device item are not processed here.
        /// </summary>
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
            }
        }

        private void CreateAndPlugSingleDeviceItem(IDeviceItem deviceItem, Device device)
        {
            Article deviceItemArticle = deviceItem.GetDeviceItemArticle();

            if (null == deviceItemArticle)
            {
                return;
            }

            // Uses the overload without a rack or position, because there is no rack to plug the
            // article into.
            Article article = CreateArticle(deviceItem, deviceItemArticle.Mlfb);

            IEnumerable<ICommunicationInterface> communicationInterfaces = deviceItem.GetDeviceItemInterfaces();
            BuildNetworkInterfacesAndPorts(device, communicationInterfaces, article);
        }
    }
}
