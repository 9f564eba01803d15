/*
 * Converts SITOP PSU8600 devices into AutomationML. It replaces the module item builder so that
 * spaces are removed from each module's type identifier once the property values are set. The
 * module's I/O system is then added from its network interfaces.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;
using Cyravex.SelectionTool.Platform.AutomationMl.Helpers;
using Cyravex.SelectionTool.Platform.AutomationMl.Model;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Abstract;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMl;
using Device = Cyravex.Business.SelectionTool.Model.Device;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Export.Devices
{
  internal class SitopPsu8600ExportConverter : ExportConverterBase
  {
    public SitopPsu8600ExportConverter(ISolutionGraph solutionGraph, IProductService productService, ProfibusSystemCounter profibusSystemCounter)
      : base(solutionGraph, productService, profibusSystemCounter)
    {
    }

    protected override DeviceItem CreateModuleItem(Device device, Article module)
    {
      var moduleItem = AutomationMlFactory.CreateDeviceItem(module.Name);
      AutomationMlAttributesHelper.AddModulePropertyValues(SolutionGraph, ProductService, moduleItem, module);

      // This has to run after AddModulePropertyValues, which is where the identifier is set. For
      // example, "AB 12" becomes "AB12".
      RemoveBlankTypeIdentifier(moduleItem);

      AddModuleIoSystem(device, moduleItem, GetNetworkInterfaces(module));

      return moduleItem;
    }

    /// <summary>
    /// Null or empty identifiers are left as they are. Only the space character is removed; tabs
    /// and other whitespace remain.
    /// </summary>
    private static void RemoveBlankTypeIdentifier(IDeviceItem moduleItem)
    {
      if (string.IsNullOrEmpty(moduleItem.TypeIdentifier))
      {
        return;
      }

      moduleItem.TypeIdentifier = moduleItem.TypeIdentifier.Replace(" ", "");
    }
  }
}
