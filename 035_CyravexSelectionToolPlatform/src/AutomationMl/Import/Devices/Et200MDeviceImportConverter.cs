/*
 * Converts each rack item that has an article into a plugged article on the rack, then adds its
 * network interfaces, ports and nested accessory items. Slot numbers come from the AutomationML
 * position, shifted while no head module has given a nonzero start position. headModuleStart is
 * carried across loop iterations, so the order of deviceItems decides which items are shifted.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.Platform.AutomationMl.Helpers;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Abstract;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Import.Devices
{
  internal class Et200MDeviceImportConverter : DefaultDeviceImportConverter
  {
    public Et200MDeviceImportConverter(ISolutionGraph localSolutionGraph, IProductService productService, IAccessoryTypeService accessoryTypeService, IDeviceFactoryService deviceFactoryService, IAutomationProject automationProject, string deviceTypeId)
        : base(localSolutionGraph, productService, accessoryTypeService, deviceFactoryService, automationProject, deviceTypeId)
    {
    }

    protected override void CreateAndPlugDeviceItems(IEnumerable<IDeviceItem> deviceItems, Device device, Rack rack)
    {
      var headModuleStart = 0;

      foreach (IDeviceItem deviceItem in deviceItems)
      {
        var article = TstStructureHelper.GetDeviceItemArticle(deviceItem);
        if (null == article)
        {
          continue;
        }

        var isHeadModule = TstStructureHelper.IsHeadModule(deviceItem);

        // store the head module position to calculate position of following stm modules
        // automationml does not provide a position number for local / integrated interfaces
        if (isHeadModule)
        {
          headModuleStart = deviceItem.PositionNumber;
        }

        var position = GetSlotPostion(deviceItem, isHeadModule, headModuleStart);
        // The computed slot is passed to the rack as a string, so rack slot names match these
        // shifted numbers.
        var tstDeviceItem = CreateArticle(rack, position.ToString(), deviceItem, article.Mlfb);

        IEnumerable<ICommunicationInterface> communicationInterfaces = TstStructureHelper.GetDeviceItemInterfaces(deviceItem);
        BuildNetworkInterfacesAndPorts(device, communicationInterfaces, tstDeviceItem);

        // Nested items are materialised into a list so that Any and the later accessory pass
        // enumerate the same set only once.
        var innerDeviceItems = deviceItem.Elements.OfType<IDeviceItem>().ToList();
        if (innerDeviceItems.Any())
        {
          CreateAndPlugAccessoryItems(innerDeviceItems, tstDeviceItem);
        }
      }
    }

    /// <summary>
    /// While imStart is 0 (no head module seen yet, or a head module at position 0), the head
    /// module gets +2 and every other item gets +3. For example, a head at 0 goes to slot 2 and the
    /// next item at 1 goes to slot 4. After a head module with a nonzero position is seen,
    /// positions pass through unchanged.
    /// </summary>
    private int GetSlotPostion(IDeviceItem deviceItem, bool isImArticle, int imStart)
    {
      if (imStart == 0)
      {
        return isImArticle ? deviceItem.PositionNumber + 2 : deviceItem.PositionNumber + 3;
      }

      return deviceItem.PositionNumber;
    }
  }
}
