/*
 * Helpers that HCS-style import converters use to fix up articles on particular slots. The item at
 * position 0 has a wildcard MLFB resolved against the product catalogue. Sub-items of the item at
 * position 1 are added as accessories of a head module. Both helpers rely on ProductService and
 * DeviceFactory from the base class, and both do nothing for items on any other position.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections;
using Cyravex.SelectionTool.Platform.AutomationMl.Helpers;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Abstract;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Import.Devices
{
  internal abstract class BaseHcsDeviceImportConverter : DeviceImportConverterBase
  {
    protected const string Wildcard = "*";
    protected const string DummyMlfb = "Dummy";

    protected BaseHcsDeviceImportConverter(
        ISolutionGraph localSolutionGraph,
        IProductService productService,
        IAccessoryTypeService accessoryTypeService,
        IDeviceFactoryService deviceFactoryService,
        IAutomationProject automationProject,
        string deviceTypeId)
        : base(localSolutionGraph, productService, accessoryTypeService, deviceFactoryService, automationProject, deviceTypeId)
    {
    }

    protected void ReplaceCimMlfbs(IDeviceItem deviceItem, Article article)
    {
      const int cimPositionNumber = 0;
      if (deviceItem.PositionNumber == cimPositionNumber)
      {
        if (article.Mlfb.Contains(Wildcard))
        {
          // Takes the first catalogue MLFB that starts with the wildcard-free MLFB and belongs to
          // the "Interfacemodule" group. For example, "AB*12" becomes the prefix "AB12". If
          // nothing matches, the article keeps its wildcard MLFB.
          string cimMlfb = GetPossibleMlfbs(article.Mlfb).FirstOrDefault(possibleMlfb => ProductService.IsMemberOfArticleGroup(possibleMlfb, "Interfacemodule"));
          if (cimMlfb != null)
          {
            article.Mlfb = cimMlfb;
          }
        }
      }
    }

    /// <summary>
    /// Removes every "*", not just a trailing one, and then filters all MLFBs by prefix. The
    /// iterator is lazy, so FirstOrDefault in ReplaceCimMlfbs stops at the first match instead of
    /// scanning the whole catalogue.
    /// </summary>
    private IEnumerable<string> GetPossibleMlfbs(string articleMlfb)
    {
      string cleanMlfb = articleMlfb.Replace(Wildcard, string.Empty);
      IEnumerable<string> allSelectableMlfbs = ProductService.GetAllMlfb(EditionsFilterMode.IncludeAll);

      foreach (var allSelectableMlfb in allSelectableMlfbs)
      {
        if (allSelectableMlfb.StartsWith(cleanMlfb))
        {
          yield return allSelectableMlfb;
        }
      }
    }

    /// <summary>
    /// Acts only on the item at position 1. Each direct child item with a non-empty article MLFB is
    /// added to headModule as its own single-element accessory list, and children without an MLFB
    /// are skipped.
    /// </summary>
    protected void AddTemperatureAccessories(IDeviceItem deviceItem, Article headModule)
    {
      const int firstSlotPositionNumber = 1;
      if (deviceItem.PositionNumber != firstSlotPositionNumber)
      {
        return;
      }

      foreach (IDeviceItem childDeviceItem in deviceItem.Elements.OfType<IDeviceItem>())
      {
        var addMlfb = TstStructureHelper.GetArticleMlfb(childDeviceItem);

        if (string.IsNullOrEmpty(addMlfb))
        {
          continue;
        }

        DeviceFactory.AddAccessories(headModule, addMlfb.Yield());
      }
    }
  }
}
