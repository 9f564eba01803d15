/*
 * Imports the first item below the device's first element as the head-module article, using the
 * AutomationML MLFB unchanged. It then attaches that item's network interfaces and ports to the
 * device. No rack is built, later items are ignored, and any missing element, article or created
 * article ends the import silently.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.Platform.AutomationMl.Helpers;
using Cyravex.SelectionTool.Platform.AutomationMl.Model;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Abstract;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Import.Devices
{
  internal class IwlanDeviceImportConverter : DeviceImportConverterBase
  {
    public IwlanDeviceImportConverter(ISolutionGraph localSolutionGraph, IProductService productService, IAccessoryTypeService accessoryTypeService, IDeviceFactoryService deviceFactoryService, IAutomationProject automationProject, string deviceTypeId)
        : base(localSolutionGraph, productService, accessoryTypeService, deviceFactoryService, automationProject, deviceTypeId)
    {
    }

    protected override void AddRackWithItems(IDevice automationDevice, Device tstDevice)
    {
      var rackElement = automationDevice.Elements.FirstOrDefault();
      if (rackElement == null)
      {
        return;
      }

      List<IDeviceItem> deviceItems = rackElement.Elements.OfType<IDeviceItem>().ToList();

      // The rack argument is null because CreateAndPlugDeviceItems here places the article without
      // a rack.
      CreateAndPlugDeviceItems(deviceItems, tstDevice, null);
    }

    /// <summary>
    /// Unlike the Ident converter, this one does no catalogue lookup, so an MLFB that CreateArticle
    /// cannot resolve ends the import when it returns null.
    /// </summary>
    protected override void CreateAndPlugDeviceItems(IEnumerable<IDeviceItem> deviceItems, Device device, Rack rack)
    {
      IDeviceItem firstDeviceItem = deviceItems.FirstOrDefault();
      if (firstDeviceItem == null)
      {
        return;
      }

      var firstDeviceItemArticle = TstStructureHelper.GetDeviceItemArticle(firstDeviceItem);
      if (null == firstDeviceItemArticle)
      {
        return;
      }

      Article tstHeadModule = CreateArticle(firstDeviceItem, firstDeviceItemArticle.Mlfb);
      if (null == tstHeadModule)
      {
        return;
      }

      IEnumerable<ICommunicationInterface> communicationInterfaces = TstStructureHelper.GetDeviceItemInterfaces(firstDeviceItem);
      BuildNetworkInterfacesAndPorts(device, communicationInterfaces, tstHeadModule);
    }
  }
}
