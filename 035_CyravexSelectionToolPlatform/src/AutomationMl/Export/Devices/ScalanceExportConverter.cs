/*
 * Converts SCALANCE network devices into AutomationML and wraps racks in "SCALANCE rack"
 * pseudo-rack containers. The device's switch article drives the type identifiers. For a
 * NetworkSecurity device it is the first article; otherwise it is the first module in the "Switch"
 * article group. GetRackDeviceItems picks one of two layouts. If the graph has device racks, each
 * rack gets its own pseudo-rack containing the rack and its modules. If not, one pseudo-rack holds
 * every article of the device. Rack type identifiers that are still empty after construction are
 * filled from the switch article by SetRackTypeIdentifier.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections;
using Cyravex.SelectionTool.Platform.AutomationMl.Helpers;
using Cyravex.SelectionTool.Platform.AutomationMl.Model;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMl;
using Cyravex.Units;
using Device = Cyravex.Business.SelectionTool.Model.Device;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Export.Devices
{
  internal class ScalanceExportConverter : ExportConverterBase
  {
    private const string DefaultRackName = "SCALANCE rack";

    public ScalanceExportConverter(ISolutionGraph solutionGraph, IProductService productService, ProfibusSystemCounter profibusSystemCounter)
      : base(solutionGraph, productService, profibusSystemCounter)
    {
    }

    public override Model.AutomationMl.Device CreateDevice(Device device)
    {
      // The base item is returned unchanged when there is no switch article or when neither lookup
      // returns a value.
      var deviceItem = base.CreateDevice(device);

      var switchArticle = GetSwitchArticle(device);
      if (null == switchArticle)
      {
        return deviceItem;
      }

      // The property is looked up on the switch article first; the device type id is used only
      // when that lookup is null.
      var productOrderCode = ProductService.GetArticlePropertyValue(switchArticle.Mlfb, "AmlDeviceTypeIdentifier");
      if (productOrderCode.IsNull)
      {
        productOrderCode = ProductService.GetArticlePropertyValue(device.DeviceTypeId, "AmlDeviceTypeIdentifier");
      }

      if (!productOrderCode.IsNull)
      {
        deviceItem.TypeIdentifier = productOrderCode.AsString(null, false);
      }

      return deviceItem;
    }

    /// <summary>
    /// Creates a DeviceItem which is used as a container in the AML document to display basic SCALANCE devices as racks.
    /// </summary>
    private DeviceItem CreatePseudoRackDeviceItem(Device device)
    {
      var item = AutomationMlFactory.CreateDeviceItem(DefaultRackName);
      AutomationMlAttributesHelper.AddRackPropertyValues(0, item);
      
      // SetRackTypeIdentifier is only a fallback, used when ChangeRackTypeIdentifier has left the
      // identifier empty.
      ChangeRackTypeIdentifier(device, item);

      if (string.IsNullOrEmpty(item.TypeIdentifier))
      {
        SetRackTypeIdentifier(item, device);
      }
      return item;
    }

    private DeviceItem CreateRackDeviceItem(Device device, Rack rack, int rackNumber)
    {
      var rackItem = AutomationMlFactory.CreateDeviceItem(rack.Name);
      // The rack number is the loop index, so the first rack is numbered 0.
      AutomationMlAttributesHelper.AddRackPropertyValues(ProductService, rack, rackNumber, rackItem);

      if (string.IsNullOrEmpty(rackItem.TypeIdentifier))
      {
        SetRackTypeIdentifier(rackItem, device);
      }
      return rackItem;
    }

    private DeviceItem CreateSingleArticlePseudoRackDeviceItem(Device device)
    {
      var item = AutomationMlFactory.CreateDeviceItem(DefaultRackName);
      AutomationMlAttributesHelper.AddRackPropertyValues(0, item);

      var switchArticle = GetSwitchArticle(device);
      if (null == switchArticle)
      {
        return item;
      }

      var rackTypeIdentifier = ProductService.GetArticlePropertyValue(switchArticle.Mlfb, "AmlRackTypeIdentifier");
      if (rackTypeIdentifier.IsNull)
      {
        rackTypeIdentifier = ProductService.GetArticlePropertyValue(device.DeviceTypeId, "AmlRackTypeIdentifier");
      }

      // Unlike CreateDevice, the value is assigned even when both lookups returned null.
      // GetSingleArticleRackWithModules then falls back to SetRackTypeIdentifier if the result is
      // empty.
      item.TypeIdentifier = rackTypeIdentifier.AsString(null, false);
      return item;
    }

    protected override IEnumerable<DeviceItem> GetRackDeviceItems(Device device, bool exportAccessories)
    {
      if (!TstStructureHelper.HasDeviceRacks(SolutionGraph, device))
      {
        return GetSingleArticleRackDeviceItems(device);
      }

      var racks = DeviceHelper.GetArticles<Rack>(SolutionGraph, device, false).ToList();
      var exportableRacks = new List<DeviceItem>();
      var rackCount = racks.Count;
      // Each rack becomes pseudo-rack > rack > module items. For example, two racks give two
      // pseudo-racks, each with exactly one rack child.
      for (var rackNumber = 0; rackNumber < rackCount; rackNumber++)
      {
        var pseudoRack = CreatePseudoRackDeviceItem(device);

        var rack = CreateRackDeviceItem(device, racks[rackNumber], rackNumber);
        var modules = CreateRackModuleItems(device, racks[rackNumber], exportAccessories);

        rack.InternalElement = modules.ToArray();
        pseudoRack.InternalElement = rack.Yield().ToArray();
        exportableRacks.Add(pseudoRack);
      }

      return exportableRacks;
    }

    /// <summary>
    /// Generates a single rack with a corresponding module.
    /// </summary>
    protected IEnumerable<DeviceItem> GetSingleArticleRackDeviceItems(Device device)
    {
      // The returned list always holds exactly one item.
      var rackWithModules = new List<DeviceItem>();

      var item = GetSingleArticleRackWithModules(device);

      rackWithModules.Add(item);

      return rackWithModules;
    }

    protected DeviceItem GetSingleArticleRackWithModules(Device device)
    {
      var item = CreateSingleArticlePseudoRackDeviceItem(device);

      if (string.IsNullOrEmpty(item.TypeIdentifier))
      {
        SetRackTypeIdentifier(item, device);
      }

      // Every article of the device is exported through CreateModuleItem, not only modules, and no
      // accessories are added on this path.
      var modules = DeviceHelper.GetArticles<Article>(SolutionGraph, device, false).Select(module => CreateModuleItem(device, module));

      item.InternalElement = modules.ToArray();

      return item;
    }

    private void SetRackTypeIdentifier(DeviceItem rackItem, Device device)
    {
      var switchArticle = GetSwitchArticle(device);
      if (null == switchArticle)
      {
        return;
      }

      var rackTypeIdentifier = AutomationMlStructureHelper.GetAmlRackTypeIdentifier(switchArticle.Mlfb, ProductService);
      // An empty lookup leaves any existing identifier untouched.
      if (string.IsNullOrEmpty(rackTypeIdentifier))
      {
        return;
      }
      rackItem.TypeIdentifier = rackTypeIdentifier;
    }

    private Article GetSwitchArticle(Device device)
    {
      // For a device that is not NetworkSecurity, this returns null when no module belongs to the
      // "Switch" group.
      if (device.DeviceTypeId != "NetworkSecurity")
      {
        return DeviceHelper.GetModules(SolutionGraph, device, false).FirstOrDefault(mod => ProductService.IsMemberOfArticleGroup(mod.Mlfb, "Switch"));
      }

      return DeviceHelper.GetArticles<Article>(SolutionGraph, device, false).FirstOrDefault();
    }
  }
}
