/*
 * Converts rack-mounted devices into AutomationML device items, and lets a module linked through a
 * slot carry a nested signal-board item. CreateRackModuleItems walks the rack's visible slots and
 * builds one item per occupied slot, with accessories. It then calls AddSignalBoard, which follows
 * the module's first outgoing Slot association in the solution graph and appends the item for the
 * module found there to the module item's children. Empty slots, and modules with no linked slot
 * or no module in that slot, are skipped.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;
using Cyravex.SelectionTool.Platform.AutomationMl.Helpers;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMl;
using Device = Cyravex.Business.SelectionTool.Model.Device;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Export.Devices
{
  internal class S71200ExportConverter : ExportConverterBase
  {
    public S71200ExportConverter(ISolutionGraph solutionGraph, IProductService productService, ProfibusSystemCounter profibusSystemCounter)
      : base(solutionGraph, productService, profibusSystemCounter)
    {
    }

    /// <summary>
    /// Only the first Slot among the module's outgoing associations is used; associations of any
    /// other type are ignored.
    /// </summary>
    private void AddSignalBoard(Device device, Module module, DeviceItem moduleItem)
    {
      var slot = SolutionGraph.GetOutgoingAssociations(module).OfType<Slot>().FirstOrDefault();
      if (null == slot)
      {
        return;
      }

      // The current children are copied first because the last line of this method replaces the
      // whole array, so the board item is added after them instead of replacing them.
      var internalElements = moduleItem.Elements.ToList();

      var signalBoard = SlotHelper.GetModule(SolutionGraph, slot);
      if (null == signalBoard)
      {
        return;
      }

      var signalBoardItem = CreateSignalBoardModuleItem(device, signalBoard);
      internalElements.Add(signalBoardItem);

      moduleItem.InternalElement = internalElements.ToArray();
    }

    protected override IEnumerable<DeviceItem> CreateRackModuleItems(Device device, Rack rack, bool exportAccessories)
    {
      // A null rack gives an empty sequence instead of an error.
      if (null == rack)
      {
        return Enumerable.Empty<DeviceItem>();
      }

      var slots = RackHelper.GetSlots(SolutionGraph, rack).Where(s => s.Visible);

      var moduleItems = new List<DeviceItem>();
      foreach (var slot in slots)
      {
        var module = SlotHelper.GetModule(SolutionGraph, slot);
        if (null == module)
        {
          continue;
        }

        var moduleItem = CreateModuleItem(device, module);
        AddAccessories(device, module, moduleItem, exportAccessories);

        // This call runs after AddAccessories, so the board item follows any accessory elements
        // among the children.
        AddSignalBoard(device, module, moduleItem); 

        moduleItems.Add(moduleItem);
      }

      return moduleItems;
    }

    private DeviceItem CreateSignalBoardModuleItem(Device device, Module signalBoard)
    {
      // The board is built like any other module item and is then marked with the signal-board
      // attributes.
      var deviceItem = CreateModuleItem(device, signalBoard);
      AutomationMlAttributesHelper.AddSignalBoardPropertyValues(deviceItem);
      return deviceItem;
    }
  }
}
