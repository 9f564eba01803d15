using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections;
using Cyravex.SelectionTool.Platform.AutomationMl.Helpers;
using Cyravex.SelectionTool.Platform.AutomationMl.Model;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Abstract;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMl;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Schema.AutomationMl;
using Device = Cyravex.Business.SelectionTool.Model.Device;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Export.Devices
{
    /// <summary>
    /// Converts an <see cref="Device"/> into it's AutomationMl representation which is of type <see cref="DeviceItem"/>
    /// </summary>
    internal class IpcDeviceExportConverter : IpcDeviceExportConverterBase
    {
        /// <summary>
        /// Marker that splits an IPC type name: GetIdentifier keeps only the text before its first
        /// occurrence, and GetFirmwareVersion cuts it out of the value.
        /// </summary>
        private const string IpcTypeIdentifier = "//Device";
        /// <summary>
        /// Passed to AddIpcNetwork as the start position for the IPC's network interfaces, while
        /// the rack item itself takes position 0.
        /// </summary>
        private const int StartPositionNumber = 100;
        private const int DeviceItemPositionNumber = 0;
        private readonly IIpcService _ipcService;
        /// <summary>
        /// Built from the same solution graph, product service and profibus counter as this
        /// converter, so both draw from one profibus counter.
        /// </summary>
        private readonly S71500SoftwareControllerExportConverter _softwareControllerExportConverter;

        /// <summary>
        /// Initializes a new instance of the <see cref="IpcDeviceExportConverter"/> class.
        /// </summary>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <param name="productService">The product service.</param>
        /// <param name="ipcService">The ipc service.</param>
        /// <param name="profibusSystemCounter">The profibus system counter.</param>
        public IpcDeviceExportConverter(ISolutionGraph solutionGraph, IProductService productService,
            IIpcService ipcService, ProfibusSystemCounter profibusSystemCounter) : base(solutionGraph,
            productService, profibusSystemCounter)
        {
            _ipcService = ipcService;
            _softwareControllerExportConverter = new S71500SoftwareControllerExportConverter(solutionGraph,
                productService, profibusSystemCounter);
        }

        /// <summary>
        /// Adds the exiting software controller.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="exportAccessories">if set to <c>true</c> [export accessories].</param>
        /// <param name="deviceItem">The device item.</param>
        private void AddExistingSoftwareController(Device device, bool exportAccessories, DeviceItem deviceItem)
        {
            // A null result means no software controller is linked to this IPC; the rack item is
            // then returned without a controller child.
            var softwareController = GetSoftwareController(device);
            if (null == softwareController)
            {
                return;
            }

            var softwareControllerItem =
                _softwareControllerExportConverter.CreateSoftwareControllerDeviceItem(softwareController,
                    exportAccessories);
            // Appends the controller item to the children already added by the attribute and
            // network steps; Union also drops an element equal to one already present.
            deviceItem.InternalElement = deviceItem.InternalElement.Union(softwareControllerItem.Yield()).ToArray();
        }

        /// <summary>
        /// Creates an AutomationMl representation of the given <see cref="Device"/>.
        /// </summary>
        /// <param name="device">The <see cref="Device"/> which should be converted.</param>
        /// <returns>
        /// An AutomationMl representation of the given <see cref="Device"/>.
        /// </returns>
        /// <exception cref="AutomationMlException">Device is not set.</exception>
        public override Model.AutomationMl.Device CreateDevice(Device device)
        {
            if (null == device)
            {
                throw new AutomationMlException("Device is not set.");
            }
            // The type identifier set below is applied only when GetTypeName yields a non-empty
            // name; otherwise whatever the factory set stays in place.
            var automationMlDevice = AutomationMlFactory.CreateDevice(device);

            AutomationMlAttributesHelper.AddDevicePropertyValues(automationMlDevice, device.DeviceTypeId);
            SetDeviceTypeIdentifier(automationMlDevice, device);
            return automationMlDevice;
        }

        /// <summary>
        /// Creates the interface device item.
        /// </summary>
        /// <param name="networkInterface">The network interface.</param>
        /// <param name="positionStart">The position start.</param>
        protected override AutomationMlModelBase CreateInterfaceDeviceItem(NetworkInterface networkInterface,
            int positionStart)
        {
            // Same contract as the base override, but uses the IPC-specific factory method, with
            // positionStart handed through unchanged.
            return AutomationMlFactory.CreateCommunicationInterfaceForIpc(networkInterface, positionStart);
        }

        protected override string GetFirmwareVersion(string value, string identifier, string typeName)
        {
            // Removes the first occurrence of identifier, so value must contain it; if it does
            // not, IndexOf returns -1 and Remove throws ArgumentOutOfRangeException.
            var fixedValue = value.Remove(value.IndexOf(identifier, StringComparison.Ordinal), identifier.Length);
            if (string.IsNullOrEmpty(fixedValue))
            {
                return null;
            }
            // Example: identifier "A", value "A//Device:V2.0" gives fixedValue "//Device:V2.0",
            // then "//Device" is cut out, leaving ":V2.0"; this also needs the marker to be
            // present.
            var sanitizedFirmwareVersion =
                fixedValue.Remove(fixedValue.IndexOf(IpcTypeIdentifier, StringComparison.Ordinal),
                    IpcTypeIdentifier.Length);
            if (!string.IsNullOrEmpty(sanitizedFirmwareVersion))
            {
                // Replaces the leading separator character with "/", so ":V2.0" becomes "/V2.0".
                return $"/{sanitizedFirmwareVersion.Substring(1)}";
            }
            return null;
        }

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        /// <param name="typeName">Name of the type.</param>
        protected override string GetIdentifier(string typeName)
        {
            // Truncates at the marker, for example "OrderNumber:ABC//Device:V1" gives
            // "OrderNumber:ABC"; a type name without "//Device" makes Remove throw.
            return typeName.Remove(typeName.IndexOf(IpcTypeIdentifier, StringComparison.Ordinal));
        }

        private int GetOptionIndex(string deviceTypeId)
        {
            var orderStructure = _ipcService.GetIpcTypeStructure(deviceTypeId, null, true);
            // SingleOrDefault yields null when no option list is named "Prozessor", and throws if
            // more than one is.
            var processorListType =
                orderStructure?.Nodes?.OfType<Cyravex.Business.ProductDefinition.Model.Structure.OptionList>()
                    .SingleOrDefault(p => p.Name == "Prozessor");
            if (null == orderStructure || null == processorListType)
            {
                // -1 is the sentinel that GetTypeName checks before it patches the order number.
                return -1;
            }
            // The position returned here is taken by GetTypeName as a character position within
            // the order number.
            return _ipcService.GetMlfbPosition(orderStructure, processorListType);
        }

        /// <summary>
        /// Gets the rack device items.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="exportAccessories">if set to <c>true</c> [export accessories].</param>
        protected override IEnumerable<DeviceItem> GetRackDeviceItems(Device device, bool exportAccessories)
        {
            // Builds the single rack item in a fixed order: attributes at position 0, network
            // interfaces from position 100, then the linked software controller appended last.
            var deviceItem = AutomationMlFactory.CreateDeviceItem(GetExportableDeviceName(device));
            AddAttributes(deviceItem, device, DeviceItemPositionNumber);
            AddIpcNetwork(device, deviceItem, GetNetworkInterfaces(device), StartPositionNumber);
            AddExistingSoftwareController(device, exportAccessories, deviceItem);
            return deviceItem.Yield();
        }

        private Device GetSoftwareController(Device device)
        {
            // Picks the S7-1500 software controller whose persisted "ExistingIpc" selection equals
            // this device's Id; controllers without saved selections fall back to an empty list,
            // and more than one match makes SingleOrDefault throw.
            return SolutionGraph.GetDevices().Where(p => p.DeviceTypeId == "S7_1500_Software_Controller")
                .Where(controller => UserSelectionPersistenceHelper
                    .GetUserSelections(controller, d => Enumerable.Empty<KeyValuePair<string, string>>(), "UserSelections")
                    .Any(
                        p =>
                            p.Key == "SoftwareControllerConfigurator.MainPage.ExistingIpc" &&
                            p.Value == device.Id))
                .SingleOrDefault();
        }

        /// <summary>
        /// Gets the name of the device item type.
        /// </summary>
        /// <param name="device">The device.</param>
        protected override string GetTypeName(Device device)
        {
            // A device type missing from IpcExportTypes gives the default pair, whose Value is
            // null, so the method returns null and no type identifier is set.
            var typeName =
                AutomationMlMappings.IpcExportTypes.FirstOrDefault(p => p.Key == device.DeviceTypeId).Value;
            if (string.IsNullOrEmpty(typeName))
            {
                return null;
            }

            var networkInterfaces = SolutionGraph.GetConnectedNetworkInterfaces(device).ToList();
            var index = GetOptionIndex(device.DeviceTypeId);
            // Without connected interfaces or a known processor position, the mapped type name is
            // returned unpatched.
            if (!networkInterfaces.Any() || index == -1)
            {
                return typeName;
            }

            // Profibus takes precedence: a device with both Profibus and Profinet interfaces gets
            // 'y', Profinet alone gets 'z', and any other network type gets 'x'.
            var flag = networkInterfaces.Any(p => p.NetworkType.Equals("Profibus")) ? 'y' :
                networkInterfaces.Any(p => p.NetworkType.Equals("Profinet")) ? 'z' : 'x';
            // The position from the order structure is shifted by the length of "OrderNumber:"
            // (12), so it treats typeName as starting with that prefix; position 5, for example,
            // replaces character 17.
            typeName = SetFlag(typeName, index + "OrderNumber:".Length, flag);
            return typeName;
        }

        private void SetDeviceTypeIdentifier(IDevice automationDevice, Device device)
        {
            var typeName = GetTypeName(device);
            if (string.IsNullOrEmpty(typeName))
            {
                return;
            }
            // Reached only with a non-empty name, so an unmapped device type never clears an
            // identifier already set.
            automationDevice.TypeIdentifier = typeName;
        }

        private string SetFlag(string mlfb, int index, char flag)
        {
            // Replaces exactly one character at index; index must lie inside the string, otherwise
            // Remove throws.
            mlfb = mlfb.Remove(index, 1);
            mlfb = mlfb.Insert(index, flag.ToString());
            return mlfb;
        }
    }
}
