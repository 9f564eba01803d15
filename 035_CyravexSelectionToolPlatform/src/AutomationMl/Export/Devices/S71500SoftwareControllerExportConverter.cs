/*
 * Converts a software controller into one AutomationML device item, using the order number of the
 * device's first module. CreateSoftwareControllerDeviceItem takes the single item from
 * GetRackDeviceItems. That item is named after the device and gets fixed CPU type values and
 * position 1.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections;
using Cyravex.SelectionTool.Platform.AutomationMl.Helpers;
using Cyravex.SelectionTool.Platform.AutomationMl.Model;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Abstract;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMl;
using Device = Cyravex.Business.SelectionTool.Model.Device;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Export.Devices
{
  internal class S71500SoftwareControllerExportConverter : ExportConverterBase
  {
    public S71500SoftwareControllerExportConverter(ISolutionGraph solutionGraph, IProductService productService,
      ProfibusSystemCounter profibusSystemCounter)
      : base(solutionGraph, productService, profibusSystemCounter)
    {
    }

    /// <summary>
    /// Creates a DeviceItem with the input TST device's contents..
    /// </summary>
    public DeviceItem CreateSoftwareControllerDeviceItem(Device tstDevice, bool exportAccessories)
    {
      // Returns null when the device has no module, because GetRackDeviceItems then yields
      // nothing.
      return GetRackDeviceItems(tstDevice, exportAccessories).FirstOrDefault();
    }

    protected override IEnumerable<DeviceItem> GetRackDeviceItems(Device device, bool exportAccessories)
    {
      // Only the first module is read, and any further modules are ignored.
      var module = DeviceHelper.GetModules(SolutionGraph, device, false).FirstOrDefault();

      // no module for software controller
      if (module == null)
      {
        return Enumerable.Empty<DeviceItem>();
      }

      var rackItem = AutomationMlFactory.CreateDeviceItem(device.Name);
      SetPropertiesToDeviceItem(module, rackItem);

      return rackItem.Yield();
    }

    private void SetPropertiesToDeviceItem(IArticle deviceModule, IDeviceItem item)
    {
      string mlfb = deviceModule.Mlfb;
      // One exact order-number string selects the F variant name. Every other value, including
      // null, gets the plain name.
      item.TypeName = (mlfb == "6ES7 672-7FC01-0YA0" ? "CPU 1507S F" : "CPU 1507S");
      item.DeviceItemType = "Module, CPU";
      item.PositionNumber = 1;
      // The identifier is "OrderNumber:" followed by the value that GetOrderNumber returns for the
      // module's order number.
      item.TypeIdentifier = string.Format("{0}{1}", "OrderNumber:", AutomationMlStructureHelper.GetOrderNumber(mlfb));
    }
  }
}
