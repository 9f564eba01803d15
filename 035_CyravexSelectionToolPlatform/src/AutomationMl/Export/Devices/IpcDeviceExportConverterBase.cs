/*
 * Builds the AutomationML device items for industrial PCs, with network interfaces and their
 * Ethernet or Profinet ports. Subclasses supply the type name, identifier, firmware version and
 * the item for each interface. AddAttributes fills a module item from those. AddIpcNetwork walks
 * the interfaces with Profinet ones first, then by name. For each interface it builds a
 * communication interface that holds the ports from CreateIpcPorts, and appends it to the module's
 * children with a rising position number.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections;
using Cyravex.SelectionTool.Platform.AutomationMl.Helpers;
using Cyravex.SelectionTool.Platform.AutomationMl.Model;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Abstract;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMl;
using Cyravex.Business.SelectionTool.Model.Network;
using Device = Cyravex.Business.SelectionTool.Model.Device;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Export.Devices
{
    /// <summary>
    /// Represents device informations which can be converted to AutomationML objects for IPCs.
    /// </summary>
    internal abstract class IpcDeviceExportConverterBase : DefaultDeviceExportConverter
    {
        /// <summary>
        /// Every occurrence of this string is stripped from device names by
        /// GetExportableDeviceName.
        /// </summary>
        private const string Zoll = "“";
        protected abstract AutomationMlModelBase CreateInterfaceDeviceItem(NetworkInterface networkInterface, int positionStart);

        protected abstract string GetFirmwareVersion(string value, string identifier, string typeName);

        protected abstract string GetIdentifier(string typeName);

        protected abstract string GetTypeName(Device device);

        protected IpcDeviceExportConverterBase(ISolutionGraph solutionGraph, IProductService productService, ProfibusSystemCounter profibusSystemCounter)
            : base(solutionGraph, productService, profibusSystemCounter)
        {
        }

        /// <summary>
        /// Returns before any assignment when the subclass yields no type name, so the item keeps
        /// whatever values it already had.
        /// </summary>
        protected void AddAttributes(DeviceItem deviceItem, Device device, int positionNumber)
        {
            var typeName = GetTypeName(device);
            if (string.IsNullOrEmpty(typeName))
            {
                return;
            }

            var typeIdentifier = GetIdentifier(typeName);
            var firmwareVersion = GetFirmwareVersion(typeName, typeIdentifier, typeName);

            deviceItem.TypeName = device.DeviceTypeId;
            deviceItem.PositionNumber = positionNumber;
            deviceItem.BuiltIn = false;
            deviceItem.TypeIdentifier = typeIdentifier;
            // An empty firmware version leaves any existing FirmwareVersion in place instead of
            // blanking it.
            if (!string.IsNullOrEmpty(firmwareVersion))
            {
                deviceItem.FirmwareVersion = firmwareVersion;
            }
        }

        protected void AddIpcNetwork(Device device, DeviceItem moduleItem, IEnumerable<NetworkInterface> networkInterfaces, int positionStart)
        {
            // Starts from the module's current elements, so earlier children stay ahead of the
            // interface items when the list is written back to InternalElement at the end.
            var elements = moduleItem.Elements.ToList();
            foreach (var networkInterface in ProfiNetFirst(networkInterfaces.OrderBy(p => p.Name)))
            {
                var interfaceDeviceItem = CreateInterfaceDeviceItem(networkInterface, positionStart);

                // CommunicationInterface
                var communicationInterface = AutomationMlFactory.CreateCommunicationInterfaceForIpcWithNewId(networkInterface);

                var ipcInterface = interfaceDeviceItem as IDeviceItem;
                // ToList forces the lazy CreateIpcPorts iterator here, so each port's id property
                // is stored before AddNode runs and before the array is built; enumerating twice
                // would create and register ports twice.
                var communicationPorts = CreateIpcPorts(networkInterface).ToList();
                AddNode(ipcInterface, communicationPorts, networkInterface);
                communicationInterface.InternalElement = communicationPorts.ToArray();

                interfaceDeviceItem.InternalElement = new[] { communicationInterface };
                elements.Add(interfaceDeviceItem);

                // For this device type, positions step by 3 while below 103, then by 1. For
                // example, a start of 100 gives interfaces at 100, 103, 104.
                if (device.DeviceTypeId == "PanelIpc477D" && positionStart < 103)
                {
                    positionStart += 3;
                }
                else
                {
                    positionStart++;
                }
            }

            moduleItem.InternalElement = elements.ToArray();
        }

        /// <summary>
        /// Lazily yields one AutomationML port per connector child of the interface, in Id order.
        /// Connectors without a port, or whose port's interface type is neither Ethernet nor
        /// Profinet, are skipped. Each yielded port's ID is written back to the graph port as a
        /// side effect.
        /// </summary>
        protected IEnumerable<AutomationMlModelBase> CreateIpcPorts(NetworkInterface networkInterface)
        {
            var children = SolutionGraph.GetChildren<Identifiable>(networkInterface).OfType<IConnector>();
            foreach (var connector in children.OrderBy(p => p.Id))
            {
                var port = GetPort(connector);
                if (null == port)
                {
                    continue;
                }

                if (port.NetworkInterface.NetworkType != "Ethernet"
                    && port.NetworkInterface.NetworkType != "Profinet")
                {
                    continue;
                }
                var communicationPort = AutomationMlFactory.CreateIpcPort(port);

                AutomationMlStructureHelper.SetAutomationMlPortIdProperty(port, communicationPort.ID);
                yield return communicationPort;
            }
        }

        /// <summary>
        /// Contains is checked first, so names without the Zoll string are returned as they are.
        /// </summary>
        protected static string GetExportableDeviceName(Device device)
        {
             return device.Name.Contains(Zoll) ? device.Name.Replace(Zoll, string.Empty) : device.Name;
        }

        /// <summary>
        /// Where keeps the incoming name order, so the result is the Profinet interfaces by name,
        /// then the remaining ones by name. Except and Union also drop duplicates under the type's
        /// equality.
        /// </summary>
        private IEnumerable<NetworkInterface> ProfiNetFirst(IOrderedEnumerable<NetworkInterface> interfaces)
        {
            var profiNetIterfaces = interfaces.Where(@interface => @interface.NetworkType == "Profinet").ToList();
            var ethernetInterfaces = interfaces.Except(profiNetIterfaces);
            var sortedInterfaces = profiNetIterfaces.Union(ethernetInterfaces);

            return sortedInterfaces;
        }
    }
}
