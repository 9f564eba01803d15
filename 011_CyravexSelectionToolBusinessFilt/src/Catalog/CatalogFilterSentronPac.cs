/*
 * Picks the catalog items shown for a SENTRON PAC device from the article groups of its rack. The
 * rack is the slot's rack, or the device's first rack when no slot is given. Its group memberships
 * are read once. Each catalog item is then kept if it is an allowed folder id or an article from a
 * matching group. The output keeps catalog order. A rack in none of the handled groups gets an
 * empty list.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.SelectionTool.Business.Filters.Catalog
{
  internal class CatalogFilterSentronPac : ICatalogFilter
  {
    public const string AccessoryFolderName = "Accessories_Folder";
    public const string ExpansionModulesFolderName = "ExpansionModule";
    public const string CompactHolderFolderName = "CompactHolder";
    public const string ErsatzteileFolderName = "Ersatzteile";
    public const string AdapterForTopHatRailFolderName = "AdapterForTopHatRail";

    public const string SentronPac5000GroupName = "SentronPac5000";
    public const string SentronPac3100GroupName = "SentronPac3100";
    public const string SentronPac3200GroupName = "SentronPac3200";
    public const string SentronPac4200GroupName = "SentronPac4200";
    public const string SentronPacCompactHolderGroupName = "SentronPacKompakthalter";

    public IEnumerable<CatalogItem> GetFilterItems(Slot slot, Device device, ISolutionGraph solutionGraph, CatalogItem parentCatalogItem, IEnumerable<CatalogItem> catalogList, IProductService productService)
    {
      var catalogItems = catalogList.ToList();
      var catalogItemToDisplay = new List<CatalogItem>();

      Rack rack;
      if (null == slot)
      {
        // Without a slot, the first rack that GetRacks returns for the device is used.
        rack = solutionGraph.GetRacks(device).FirstOrDefault();
      }
      else
      {
        rack = solutionGraph.GetRack(slot);
      }

      // The group flags depend only on the rack, so they are computed once before the loop rather
      // than once per item.
      var isSentronPac5000 = productService.IsMemberOfArticleGroup(rack.Mlfb, SentronPac5000GroupName);
      var isSentronPac3100 = productService.IsMemberOfArticleGroup(rack.Mlfb, SentronPac3100GroupName);
      var isSentronPac3200 = productService.IsMemberOfArticleGroup(rack.Mlfb, SentronPac3200GroupName);
      var isSentronPac4200 = productService.IsMemberOfArticleGroup(rack.Mlfb, SentronPac4200GroupName);
      var isSentronPacCompactHolder = productService.IsMemberOfArticleGroup(rack.Mlfb, SentronPacCompactHolderGroupName);

      foreach (var catItem in catalogItems)
      {
        // A 5000 rack returns an empty list on the first item; with an empty catalog the loop
        // never runs and the empty catalogItemToDisplay is returned, so the outcome is the same.
        if (isSentronPac5000)
        {
          return new List<CatalogItem>();
        }

        if (isSentronPac3100)
        {
          // A 3100 rack gets these four folders, including the compact-holder folder with no
          // further condition.
          if (catItem.Id == AccessoryFolderName ||
            catItem.Id == CompactHolderFolderName ||
            catItem.Id == AdapterForTopHatRailFolderName ||
            catItem.Id == ErsatzteileFolderName)
          {
            catalogItemToDisplay.Add(catItem);
          }

          if (catItem.IsArticle && productService.IsMemberOfArticleGroup(catItem.Mlfb, SentronPac3100GroupName))
          {
            catalogItemToDisplay.Add(catItem);
          }

          if (catItem.IsArticle && productService.IsMemberOfArticleGroup(catItem.Mlfb, SentronPacCompactHolderGroupName))
          {
            catalogItemToDisplay.Add(catItem);
          }
        }

        // The 3200 and 4200 racks share this block; the group tests on articles below make sure
        // that each rack gets only its own model's articles.
        if (isSentronPac4200 || isSentronPac3200)
        {
          if (catItem.Id == ExpansionModulesFolderName)
          {
            catalogItemToDisplay.Add(catItem);
          }

          if (catItem.Id == AccessoryFolderName ||
            catItem.Id == AdapterForTopHatRailFolderName ||
            catItem.Id == ErsatzteileFolderName)
          {
            catalogItemToDisplay.Add(catItem);
          }

          // Unlike the 3100 case, here the compact-holder folder and its articles appear only when
          // the rack itself is in the compact-holder group.
          if (isSentronPacCompactHolder && catItem.Id == CompactHolderFolderName)
          {
            catalogItemToDisplay.Add(catItem);
          }

          if (catItem.IsArticle && productService.IsMemberOfArticleGroup(catItem.Mlfb, SentronPac4200GroupName) && isSentronPac4200)
          {
            catalogItemToDisplay.Add(catItem);
          }

          if (catItem.IsArticle && productService.IsMemberOfArticleGroup(catItem.Mlfb, SentronPac3200GroupName) && isSentronPac3200)
          {
            catalogItemToDisplay.Add(catItem);
          }

          if (isSentronPacCompactHolder && catItem.IsArticle && productService.IsMemberOfArticleGroup(catItem.Mlfb, SentronPacCompactHolderGroupName))
          {
            catalogItemToDisplay.Add(catItem);
          }
        }
      }

      return catalogItemToDisplay;
    }
  }
}
