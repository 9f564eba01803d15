/*
 * Exports a network transition device to AutomationML. Its device and rack attributes come from
 * dedicated helpers in place of the default ones. Each rack becomes an item named after the rack,
 * with its module items as children.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.Platform.AutomationMl.Helpers;
using Cyravex.SelectionTool.Platform.AutomationMl.Model;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMl;
using Device = Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMl.Device;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Export.Devices
{
    using Graph = Cyravex.Business.SelectionTool.Model;

    /// <summary>
    /// Represents device informations which can be converted to AutomationML objects for a network transition.
    /// </summary>
    internal class NetworkTransitionDeviceExportConverter : ExportConverterBase
    {
        public NetworkTransitionDeviceExportConverter(ISolutionGraph solutionGraph, IProductService productService, ProfibusSystemCounter profibusSystemCounter)
            : base(solutionGraph, productService, profibusSystemCounter)
        {
        }

        public override Device CreateDevice(Graph.Device device)
        {
            // A null device raises an AutomationMlException before the factory is called.
            if (null == device)
            {
                throw new AutomationMlException("Device is not set.");
            }

            var aDevice = AutomationMlFactory.CreateDevice(device);

            AutomationMlAttributesHelper.AddNetworkTransitionPropertyValues(ProductService, SolutionGraph, aDevice, device);

            return aDevice;
        }

        protected override DeviceItem GetRackWithModules(Graph.Device device, Rack rack, int rackNumber, bool exportAccessories)
        {
            var rackItem = AutomationMlFactory.CreateDeviceItem(rack.Name);

            AutomationMlAttributesHelper.AddNetworkTransitionRackPropertyValues(ProductService, SolutionGraph, device, rack, rackNumber, rackItem);

            // Runs after the rack property values are added, so it sees the item with those values
            // in place.
            ChangeRackTypeIdentifier(device, rackItem);

            var moduleItems = CreateRackModuleItems(device, rack, exportAccessories);
            // The module items replace any InternalElement content the helpers may have set on the
            // rack item.
            rackItem.InternalElement = moduleItems.ToArray();
            return rackItem;
        }
    }
}
