/*
 * Handles devices that AutomationMlStructureHelper identifies as GSD devices and ignores all
 * others. It copies the type identifiers of the device, the rack and the head module, plus the
 * head module's name and type name, into device properties. It then creates one placeholder
 * article for the head module and builds network interfaces and ports from that module's
 * communication interfaces. The override CreateAndPlugDeviceItems is empty, so no other rack items
 * are imported.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.Platform.AutomationMl.Helpers;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Abstract;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMl;
using Device = Cyravex.Business.SelectionTool.Model.Device;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Import.Devices
{
  internal class OtherDeviceImportConverter : DeviceImportConverterBase
  {
    public OtherDeviceImportConverter(ISolutionGraph localSolutionGraph, IProductService productService, IAccessoryTypeService accessoryTypeService, IDeviceFactoryService deviceFactoryService, IAutomationProject automationProject, string deviceTypeId)
        : base(localSolutionGraph, productService, accessoryTypeService, deviceFactoryService, automationProject, deviceTypeId)
    {
    }

    protected override void AddRackWithItems(IDevice automationDevice, Device tstDevice)
    {
      // A non-GSD device gets no properties, rack or articles from this converter.
      if (!AutomationMlStructureHelper.IsGsdDevice(automationDevice))
      {
        return;
      }

      SetGsdDeviceTypeIdentifier(tstDevice, automationDevice);

      // Only a concrete DeviceItem counts as the rack, because head-module detection needs its
      // DeviceItemType. If the first element is another type, the import stops after the device
      // type identifier has been set.
      if (!(automationDevice.Elements.OfType<DeviceItem>().FirstOrDefault() is DeviceItem rackElement))
      {
        return;
      }

      SetGsdRackTypeIdentifier(tstDevice, rackElement);

      DeviceItem headModule = TryGetHeadModule(rackElement.Elements.OfType<DeviceItem>().ToList());
      if (headModule == null)
      {
        return;
      }

      // All head modules share the fixed MLFB "OtherDeviceArticle". The device's real identity is
      // kept only in the GSD properties set below.
      var headModuleArticle = CreateArticle(headModule, "OtherDeviceArticle");

      SetGsdHeadModuleTypeIdentifier(tstDevice, headModule);
      SetGsdHeadModuleName(tstDevice, headModule);
      SetGsdHeadModuleTypeName(tstDevice, headModule);

      // Only direct communication-interface children of the head module are used, not interfaces
      // found deeper in the tree or through TstStructureHelper.
      IEnumerable<ICommunicationInterface> communicationInterfaces = headModule.Elements.OfType<ICommunicationInterface>();

      BuildNetworkInterfacesAndPorts(tstDevice, communicationInterfaces, headModuleArticle);
    }

    /// <summary>
    /// Left empty because AddRackWithItems above handles the head module itself and plugs no other
    /// items.
    /// </summary>
    protected override void CreateAndPlugDeviceItems(IEnumerable<IDeviceItem> deviceItems, Device device, Rack rack)
    {
    }

    /// <summary>
    /// Empty or null identifiers are skipped, so an earlier value in the property is not
    /// overwritten.
    /// </summary>
    private static void SetGsdDeviceTypeIdentifier(Device tstDevice, IDevice automationDevice)
    {
      var deviceTypeIdentifier = automationDevice.TypeIdentifier;
      if (string.IsNullOrEmpty(deviceTypeIdentifier))
      {
        return;
      }

      tstDevice.SetAutomationMlGsdDeviceTypeIdentifierProperty(deviceTypeIdentifier);
    }

    /// <summary>
    /// Unlike the identifier setters, the name and type name are written with no empty check.
    /// </summary>
    private static void SetGsdHeadModuleName(Device tstDevice, IDeviceItem headModule)
    {
      tstDevice.SetProperty("AutomationMlGsdHeadModuleName", headModule.Name, true);
    }

    private static void SetGsdHeadModuleTypeIdentifier(Device tstDevice, IDeviceItem headModule)
    {
      var typeIdentifier = headModule.TypeIdentifier;
      if (string.IsNullOrEmpty(typeIdentifier))
      {
        return;
      }

      tstDevice.SetAutomationMlGsdHeadModuleIdentifierProperty(typeIdentifier);
    }

    private static void SetGsdHeadModuleTypeName(Device tstDevice, IDeviceItem headModule)
    {
      tstDevice.SetProperty("AutomationMlGsdHeadModuleTypeName", headModule.TypeName, true);
    }

    private static void SetGsdRackTypeIdentifier(Device tstDevice, IDeviceItem rackElement)
    {
      var rackTypeIdentifier = rackElement.TypeIdentifier;
      if (string.IsNullOrEmpty(rackTypeIdentifier))
      {
        return;
      }

      tstDevice.SetAutomationMlGsdRackTypeIdentifierProperty(rackTypeIdentifier);
    }

    /// <summary>
    /// Returns the first item of type "HeadModule" that also has a non-empty type identifier. A
    /// head module without an identifier is passed over, and null results if none qualifies.
    /// </summary>
    private static DeviceItem TryGetHeadModule(IEnumerable<DeviceItem> rackElements)
    {
      return rackElements.FirstOrDefault(item => !string.IsNullOrEmpty(item.TypeIdentifier) && item.DeviceItemType == "HeadModule");
    }
  }
}
