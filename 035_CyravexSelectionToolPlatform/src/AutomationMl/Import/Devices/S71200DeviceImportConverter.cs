/*
 * Imports a device using only its first rack model and the device's first rack. Each device item
 * with a resolvable article becomes an article at its position number, and its network interfaces
 * and ports are built. Among that item's nested items, the first article belonging to the
 * Signalboard, BatteryBoard or Communicationboard article group is plugged into the module's first
 * outgoing slot. Any further boards under the same module are ignored, and no racks are created
 * when the device has none.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.Platform.AutomationMl.Helpers;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Abstract;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMl;
using Device = Cyravex.Business.SelectionTool.Model.Device;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Import.Devices
{
    internal class S71200DeviceImportConverter : DeviceImportConverterBase
    {
        #region Constructors

        public S71200DeviceImportConverter(ISolutionGraph localSolutionGraph, IProductService productService, IAccessoryTypeService accessoryTypeService, IDeviceFactoryService deviceFactoryService, IAutomationProject automationProject, string deviceTypeId) :
            base(localSolutionGraph, productService, accessoryTypeService, deviceFactoryService, automationProject, deviceTypeId)
        {

        }

        #endregion

        protected override void AddRackWithItems(IDevice automationDevice, Device tstDevice)
        {
            // Further rack models are ignored, and an empty element list ends the import with
            // nothing added.
            AutomationMlModelBase rackModel = automationDevice.Elements.FirstOrDefault();

            if (rackModel == null)
            {
                return;
            }

            // Unlike the default converter, no racks are added here, so a device without a rack
            // receives nothing.
            Rack tstRack = DeviceHelper.GetRacks(LocalSolutionGraph, tstDevice).FirstOrDefault();

            if (null == tstRack)
            {
                return;
            }

            IEnumerable<IDeviceItem> deviceItems = rackModel.Elements.OfType<IDeviceItem>();

            CreateAndPlugDeviceItems(deviceItems, tstDevice, tstRack);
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

                if (submoduleItems.Any())
                {
                    // At most one board is plugged per module, because GetSignalBoardArticle
                    // returns only the first match.
                    Article signalboardArticle = GetSignalBoardArticle(submoduleItems);

                    if (null != signalboardArticle)
                    {
                        PlugSignalBoard(article, signalboardArticle);
                    }
                }               
            }
        }

        /// <summary>
        /// Resolves articles for the nested items through AutomationMlStructureHelper. It keeps the
        /// first article whose Mlfb belongs to any of the three article groups, and returns null
        /// when none match.
        /// </summary>
        private Article GetSignalBoardArticle(IEnumerable<IDeviceItem> deviceItems)
        {
            return
                AutomationMlStructureHelper.GetDeviceItemArticles(ProductService, deviceItems)
                    .Where(art => ProductService.IsMemberOfArticleGroup(art.Mlfb, "Signalboard") || 
                                  ProductService.IsMemberOfArticleGroup(art.Mlfb, "BatteryBoard") || 
                                  ProductService.IsMemberOfArticleGroup(art.Mlfb, "Communicationboard"))
                    .FirstOrDefault();
        }

        /// <summary>
        /// The module is cast to Module with as, so an article of another type is passed on as
        /// null. When no outgoing slot is found, the board is dropped without notice.
        /// </summary>
        private void PlugSignalBoard(Article module, Article signalBoard)
        {
            Slot outgoingSlot = LocalSolutionGraph.GetSlotsOutgoing(module as Module).FirstOrDefault();

            if (null == outgoingSlot)
            {
                return;
            }

            LocalSolutionGraph.AddArticle(outgoingSlot, signalBoard);
            // Runs after AddArticle, so the board is already in the graph when its interfaces and
            // ports are set.
            signalBoard.SetNetworkInterfacesAndPortsToArticle(LocalSolutionGraph, ProductService);
        }      
    }
}
