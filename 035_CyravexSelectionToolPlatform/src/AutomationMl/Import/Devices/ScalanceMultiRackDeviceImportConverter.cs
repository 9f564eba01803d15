/*
 * Imports a device whose first rack model holds items that may themselves become racks. The
 * top-level items are created without a rack, because AddRackWithItems passes null. Each created
 * article that is a Rack then receives port items from its communication interfaces. These go back
 * through CreateAndPlugDeviceItems with that rack, so they are placed at their position numbers.
 * Items whose article cannot be resolved are skipped.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.Platform.AutomationMl.Helpers;
using Cyravex.SelectionTool.Platform.AutomationMl.Model;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Abstract;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMl;
using Device = Cyravex.Business.SelectionTool.Model.Device;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Import.Devices
{
    internal class ScalanceMultiRackDeviceImportConverter : DeviceImportConverterBase
    {
        #region Constructors

        public ScalanceMultiRackDeviceImportConverter(ISolutionGraph localSolutionGraph, IProductService productService, IAccessoryTypeService accessoryTypeService, IDeviceFactoryService deviceFactoryService, IAutomationProject automationProject, string deviceTypeId) :
            base(localSolutionGraph, productService, accessoryTypeService,deviceFactoryService, automationProject, deviceTypeId)
        {

        }

        #endregion

        protected override void AddRackWithItems(IDevice automationDevice, Device tstDevice)
        {
            AutomationMlModelBase rackModel = automationDevice.Elements.FirstOrDefault();

            if (rackModel == null)
            {
                return;
            }

            IEnumerable<IDeviceItem> deviceItems = rackModel.Elements.OfType<IDeviceItem>();

            // Passing null as the rack makes the top level use the CreateArticle overload that
            // takes no rack.
            CreateAndPlugDeviceItems(deviceItems, tstDevice, null);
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
                // The rack argument picks the overload: null for top-level items, and the parent
                // rack for ports reached through CreateSfpModules.
                Article article = null == rack ?   CreateArticle(deviceItem, deviceItemArticle.Mlfb) : CreateArticle(rack, positionNumber.ToString(), deviceItem, deviceItemArticle.Mlfb);

                IEnumerable<ICommunicationInterface> communicationInterfaces = deviceItem.GetDeviceItemInterfaces();
                BuildNetworkInterfacesAndPorts(device, communicationInterfaces, article);

                // The as-cast yields null for an article that is not a Rack, which
                // CreateSfpModules treats as nothing to do. This also ends the recursion for port
                // articles that are not racks.
                CreateSfpModules(deviceItem, device, article as Rack);
            }
        }

        private void CreateSfpModules(IDeviceItem moduleItem, Device device, Rack rack)
        {
            if(null == rack)
            {
                return;
            }

            foreach (ICommunicationInterface communicationInterface in moduleItem.Elements.OfType<ICommunicationInterface>())
            {
                // Only ports with a non-empty TypeIdentifier are plugged. The filtered ports are
                // handed on as device items through IEnumerable covariance.
                IEnumerable<ICommunicationPort> communicationPorts = communicationInterface.Elements.OfType<ICommunicationPort>()
                    .Where(p => !string.IsNullOrEmpty(p.TypeIdentifier));

                CreateAndPlugDeviceItems(communicationPorts, device, rack);
            }
        }
    }
}
