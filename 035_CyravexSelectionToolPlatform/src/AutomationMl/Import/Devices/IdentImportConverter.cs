/*
 * Imports a device from the first element below the AutomationML device, treated as a rack, and
 * converts only its first item. That item's MLFB is matched against the MLFBs available in the
 * database, and the first match becomes the head-module article. The other items are ignored, no
 * rack is created, and any failed lookup quietly leaves the device without a head module.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Services;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.Platform.AutomationMl.Helpers;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Abstract;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Import.Devices
{
  internal class IdentImportConverter : DeviceImportConverterBase
  {
    public IdentImportConverter(ISolutionGraph localSolutionGraph, IProductService productService, IAccessoryTypeService accessoryTypeService, IDeviceFactoryService deviceFactoryService, IAutomationProject automationProject, string deviceTypeId)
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

      // A null rack is passed on purpose; the override below never uses it and builds the article
      // from the device item alone.
      CreateAndPlugDeviceItems(deviceItems, tstDevice, null);
    }

    protected override void CreateAndPlugDeviceItems(IEnumerable<IDeviceItem> deviceItems, Device device, Rack rack)
    {
      IDeviceItem headModule = deviceItems.FirstOrDefault();
      if (headModule == null)
      {
        return;
      }

      var headModuleArticle = TstStructureHelper.GetDeviceItemArticle(headModule);
      if (null == headModuleArticle)
      {
        return;
      }

      // The imported MLFB is not used as is; it is replaced by the first catalogue entry that
      // TstStructureHelper.FilterMlfbs accepts for it.
      Article tstArticle = SearchFirstPossibleMlfb(headModuleArticle);
      if (null == tstArticle)
      {
        return;
      }

      Article tstHeadModule = CreateArticle(headModule, tstArticle.Mlfb);
      if (null == tstHeadModule)
      {
        return;
      }

      IEnumerable<ICommunicationInterface> communicationInterfaces = TstStructureHelper.GetDeviceItemInterfaces(headModule);
      BuildNetworkInterfacesAndPorts(device, communicationInterfaces, tstHeadModule);
    }

    /// <summary>
    /// Only MLFBs from EditionsFilterMode.AvailableInDatabase are considered, so an entry that
    /// exists only in other editions returns null and stops the import of the head module.
    /// </summary>
    private Article SearchFirstPossibleMlfb(IArticle article)
    {
      IEnumerable<string> allProductsMlfb = ProductService.GetAllMlfb(EditionsFilterMode.AvailableInDatabase);

      List<string> filteredMlfbs = TstStructureHelper.FilterMlfbs(article.Mlfb, allProductsMlfb).ToList();
      if (filteredMlfbs.Any())
      {
        return new Article(filteredMlfbs.First());
      }

      return null;
    }
  }
}
