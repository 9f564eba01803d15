/*
 * Converts a multi-rack SCALANCE device into a single "Rack" container whose children are the
 * device's racks, each built as a module item. The racks are numbered 1, 2, 3 and so on in the
 * order GetArticles returns them, and that number replaces the position CreateModuleItem set. No
 * separate rack items or rack modules are built, and the exportAccessories flag is not used.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections;
using Cyravex.SelectionTool.Platform.AutomationMl.Helpers;
using Cyravex.SelectionTool.Platform.AutomationMl.Model;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMl;
using Device = Cyravex.Business.SelectionTool.Model.Device;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Export.Devices
{
  internal class ScalanceMultiRackExportConverter : ExportConverterBase
  {
    private const string DefaultRackName = "Rack";

    public ScalanceMultiRackExportConverter(ISolutionGraph solutionGraph, IProductService productService, ProfibusSystemCounter profibusSystemCounter)
      : base(solutionGraph, productService, profibusSystemCounter)
    {
    }

    /// <summary>
    /// Creates a DeviceItem which is used as a container in the AML document to display basic SCALANCE devices as racks.
    /// </summary>
    private DeviceItem CreatePseudoRackDeviceItem(Device device)
    {
      var item = AutomationMlFactory.CreateDeviceItem(DefaultRackName);
      AutomationMlAttributesHelper.AddRackPropertyValues(0, item);

      // The container's type identifier can come only from ChangeRackTypeIdentifier; there is no
      // fallback here.
      ChangeRackTypeIdentifier(device, item);

      return item;
    }

    protected override IEnumerable<DeviceItem> GetRackDeviceItems(Device device, bool exportAccessories)
    {
      var rackWithModules = CreatePseudoRackDeviceItem(device);
      // Children already on the container are kept, and the rack items are appended after them.
      var elements = rackWithModules.Elements.ToList();

      var racks = DeviceHelper.GetArticles<Rack>(SolutionGraph, device, false).ToList();
      var rackCount = racks.Count;
      // Positions start at 1: three racks get positions 1, 2 and 3.
      var startIndex = 1;
      for (var i = 0; i < rackCount; i++)
      {
        var rackItem = CreateModuleItem(device, racks[i]);
        rackItem.PositionNumber = startIndex;
        elements.Add(rackItem);
        startIndex++;
      }

      rackWithModules.InternalElement = elements.ToArray();
      return rackWithModules.Yield();
    }
  }
}
