/*
 * Converts thin client devices into AutomationML as two nested items. The outer rack item has the
 * type identifier "System:Rack.ThinClient", and the inner device item carries the IPC attributes
 * and network interfaces. The type name used for the mapping lookups is the device type id. The
 * identifier and firmware version come from Item1 and Item2 of the ThinClientMappings entry for
 * that type name. Network interfaces are exported as built-in communication interfaces labelled
 * with their names.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections;
using Cyravex.Collections.Generic;
using Cyravex.SelectionTool.Platform.AutomationMl.Model;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Abstract;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMl;
using Device = Cyravex.Business.SelectionTool.Model.Device;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Export.Devices
{
  internal class ThinClientDeviceExportConverter : IpcDeviceExportConverterBase
  {
    /// <summary>
    /// The inner device item's position, passed both to AddAttributes and to AddIpcNetwork.
    /// </summary>
    private const int PositionNumber = 1;

    public ThinClientDeviceExportConverter(ISolutionGraph solutionGraph, IProductService productService, ProfibusSystemCounter profibusSystemCounter)
      : base(solutionGraph, productService, profibusSystemCounter)
    {
    }

    private static void AddRackAttributes(IDeviceItem rack)
    {
      rack.TypeIdentifier = "System:Rack.ThinClient";
      rack.BuiltIn = false;
      rack.PositionNumber = AutomationMlConstants.Attributes.Values.DefaultRackPositionNumber;
    }

    protected override AutomationMlModelBase CreateInterfaceDeviceItem(NetworkInterface networkInterface, int positionStart)
    {
      var item = AutomationMlFactory.CreateCommunicationInterface(networkInterface);
      item.Label = networkInterface.Name;
      item.PositionNumber = positionStart;
      item.BuiltIn = true;
      return item;
    }

    protected override string GetFirmwareVersion(string value, string identifier, string typeName)
    {
      // The value and identifier parameters are ignored; the firmware comes only from the mapping
      // for the type name.
      return AutomationMlMappings.ThinClientMappings.GetKeyValue(typeName).Item2;
    }

    protected override string GetIdentifier(string typeName)
    {
      return AutomationMlMappings.ThinClientMappings.GetKeyValue(typeName).Item1;
    }

    protected override IEnumerable<DeviceItem> GetRackDeviceItems(Device device, bool exportAccessories)
    {
      // Both the outer rack and the inner item are named with the same exported device name.
      var deviceName = GetExportableDeviceName(device);

      var rack = AutomationMlFactory.CreateDeviceItem(deviceName);
      AddRackAttributes(rack);

      var pseudoRack = AutomationMlFactory.CreateDeviceItem(deviceName);
      AddAttributes(pseudoRack, device, PositionNumber);
      AddIpcNetwork(device, pseudoRack, GetNetworkInterfaces(device), PositionNumber);
      // The outer rack always has exactly one child, and only that rack is returned.
      rack.InternalElement = pseudoRack.Yield().ToArray();

      return rack.Yield();
    }

    protected override string GetTypeName(Device device)
    {
      return device.DeviceTypeId;
    }
  }
}
