/*
 * Narrows the S7-400 catalog list for a slot to the entries allowed by the device's settings. Each
 * entry passes through temperature, failsafe, highly available CPU, highly available I/O and
 * environment checks in that order. Articles are checked directly; folders are kept only if the
 * catalog helper finds valid children under the same check. Some checks do not remove an entry but
 * mark it disabled with a text ID giving the reason, so it stays listed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using static Cyravex.Business.SelectionTool.Model.ArticleProperties.Values;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections.Generic;
using Cyravex.SelectionTool.Business.Filters.Helper;
using ArticleProperty = Cyravex.Business.SelectionTool.Model.ArticleProperties.Keys;

namespace Cyravex.SelectionTool.Business.Filters.Catalog
{
  internal class CatalogFilterS7400 : ICatalogFilter
  {
    /// <summary>
    /// Text IDs stored on catalog items that stay listed but are disabled, one for each rule that
    /// can disable an item.
    /// </summary>
    private const string CatalogDisabledTextIdS7400HighAvailable = "CatalogDisabled.S7_400.HighAvailableCpus";
    private const string CatalogDisabledTextIdS7400HighAvailableIo = "CatalogDisabled.S7_400.HighAvailableIo";
    private const string CatalogDisabledTextIdS7400Failsafe = "CatalogDisabled.S7_400.FailsafeModules";

    /// <summary>
    /// A missing or empty Failsafe device property counts as Standard, and StandardAndFailsafe
    /// allows every article. Non-electronic modules pass unchanged. In Standard mode, an electronic
    /// module outside the "Failsafe" group stays enabled. Any other electronic module is disabled
    /// with the failsafe text. Every path returns true, so this check disables items but never
    /// drops them.
    /// </summary>
    private bool CheckArticleFailsafe(Device device, CatalogItem catalogItem, IProductService productService)
    {
      if (device == null)
      {
        throw new ArgumentNullException("device");
      }

      if (productService == null)
      {
        throw new ArgumentNullException("productService");
      }

      if (catalogItem == null)
      {
        throw new ArgumentNullException("catalogItem");
      }

      var failsafe = device.GetProperty("Failsafe")?.ToString();
      if (string.IsNullOrEmpty(failsafe))
      {
        failsafe = DeviceProperties.Values.Failsafe.Standard;
      }

      if (failsafe == DeviceProperties.Values.Failsafe.StandardAndFailsafe)
      {
        return true;
      }

      var groupNames = productService.GetArticleGroupNames(catalogItem.Mlfb).ToList();

      if(!groupNames.Contains(ArticleGroup.ElectronicModule))
      {
        return true;
      }

      if (failsafe == DeviceProperties.Values.Failsafe.Standard && !groupNames.Contains("Failsafe"))
      {
        return true;
      }

      catalogItem.IsEnabled = false;
      catalogItem.IsEnabledTextId = CatalogDisabledTextIdS7400Failsafe;
      return true;
    }

    /// <summary>
    /// With no device setting, or for non-CPU articles, there is no restriction. If the device
    /// wants highly available CPUs and the article's flag is false, the CPU is dropped. If the
    /// device setting is anything other than "True" and the CPU is highly available, it is kept but
    /// disabled. For example, setting "False" with a highly available CPU leads to the disable
    /// branch.
    /// </summary>
    private bool CheckCpuHighlyAvailable(Device device, CatalogItem catalogItem, IProductService productService)
    {
      var highlyAvailable = device.GetProperty("HighlyAvailable.Cpu.S7_400H") as string;
      if (highlyAvailable == null)
      {
        return true;
      }

      if (!productService.IsMemberOfArticleGroup(catalogItem.Mlfb, ArticleGroup.CPU))
      {
        return true;
      }

      var isHighAvailable = productService.GetArticlePropertyValue(catalogItem.Mlfb, ArticleProperty.HighAvailability).AsBool();
      var isHighAvailableBoolean = highlyAvailable == bool.TrueString;
      if (isHighAvailableBoolean == isHighAvailable)
      {
        return true;
      }

      if (isHighAvailableBoolean)
      {
        // Only HighlyAvailable CPUs
        return false;
      }

      // Not highly available => Disable CPU
      CatalogFilterHelper.DisableCatalogItem(catalogItem, CatalogDisabledTextIdS7400HighAvailable);
      return true;
    }

    /// <summary>
    /// Only a device setting of exactly "True" has an effect: articles without high availability
    /// are then disabled, not removed. Every path returns true.
    /// </summary>
    private bool CheckIoHighlyAvailable(Device device, CatalogItem catalogItem, IProductService productService)
    {
      var highlyAvailable = device.GetProperty("HighlyAvailable.Io.S7_400H") as string;
      if (highlyAvailable == null)
      {
        return true;
      }

      var isHighAvailable = productService.GetArticlePropertyValue(catalogItem.Mlfb, ArticleProperty.HighAvailability).AsBool();

      if (highlyAvailable == bool.TrueString && !isHighAvailable)
      {
        CatalogFilterHelper.DisableCatalogItem(catalogItem, CatalogDisabledTextIdS7400HighAvailableIo);
      }

      return true;
    }

    /// <summary>
    /// Reads the minimum and maximum temperature from the device through Convert.ToInt32. The
    /// installation position counts as vertical only when it is exactly "vertical". The check
    /// itself is done by the S7 helper.
    /// </summary>
    private bool CheckArticleTemperature(Device device, CatalogItem catalogItem, IProductService productService)
    {
      if (device == null)
      {
        throw new ArgumentNullException("device");
      }
      if (productService == null)
      {
        throw new ArgumentNullException("productService");
      }
      if (catalogItem == null)
      {
        throw new ArgumentNullException("catalogItem");
      }

      var minTemp = device.Properties.GetKeyValue(DeviceProperties.Keys.TemperatureMin);
      var maxTemp = device.Properties.GetKeyValue(DeviceProperties.Keys.TemperatureMax);
      string installationPosition = device.Properties.GetKeyValue(DeviceProperties.Keys.InstallationPosition) as string;
      bool isInstallationPositionVertical = !string.IsNullOrEmpty(installationPosition) && installationPosition == "vertical";      
      
      return FilterHelperS7.CheckArticleTemperature(catalogItem.Mlfb, Convert.ToInt32(minTemp), Convert.ToInt32(maxTemp), isInstallationPositionVertical, productService, device.DeviceTypeId);
    }

    /// <summary>
    /// Disabled items are still added to the result, so callers get entries that are present but
    /// not selectable along with their reason IDs.
    /// </summary>
    public IEnumerable<CatalogItem> GetFilterItems(Slot slot, Device device, ISolutionGraph solutionGraph, CatalogItem parentCatalogItem, IEnumerable<CatalogItem> catalogList, IProductService productService)
    {
      var filterItems = new List<CatalogItem>();
      
      foreach (var catalogItem in catalogList)
      {
        // Each check below comes as a pair: an article is tested directly, and a folder is tested
        // by asking whether any child meets the same predicate.
        var isArticle = catalogItem.IsArticle;

        if (isArticle && !FilterHelperSiplus.CheckArticleTemperature(device, catalogItem, productService))
        {
          continue;
        }

        if(!isArticle)
        {
          if (!CatalogFilterHelper.HasCatalogFolderValidChildren(catalogItem, device, solutionGraph, slot, productService, item => FilterHelperSiplus.CheckArticleTemperature(device, item, productService)))
          {
            continue;
          }
        }

        if (isArticle && !CheckArticleFailsafe(device, catalogItem, productService))
        {
          continue;
        }

        if (!isArticle)
        {
          if (!CatalogFilterHelper.HasCatalogFolderValidChildren(catalogItem, device, solutionGraph, slot, productService, item => CheckArticleFailsafe(device, item, productService)))
          {
            continue;
          }
        }

        // The CPU rule applies only to CPU articles, and the I/O rule only to articles in the
        // input/output groups.
        if (isArticle && CatalogFilterHelper.IsCatalogItemOfGroup(catalogItem, ArticleGroup.CPU, productService))
        {
          if (!CheckCpuHighlyAvailable(device, catalogItem, productService))
          {
            continue;
          }
        }

        if (isArticle && CatalogFilterHelper.IsCatalogItemOfGroups(catalogItem, ArticleGroup.InputOutputModules, productService))
        {
          if (!CheckIoHighlyAvailable(device, catalogItem, productService))
          {
            continue;
          }
        }

        // Folders are checked against the CPU rule, which passes non-CPU children, so a folder is
        // dropped only when no child passes it.
        if (!isArticle)
        {
          if (!CatalogFilterHelper.HasCatalogFolderValidChildren(catalogItem, device, solutionGraph, slot, productService, item => CheckCpuHighlyAvailable(device, item, productService)))
          {
            continue;
          }
        }

        if (isArticle && !FilterHelperSiplus.CheckArticleEnvironment(device, catalogItem, productService))
        {
          continue;
        }

        if (!isArticle)
        {
          if (!CatalogFilterHelper.HasCatalogFolderValidChildren(catalogItem, device, solutionGraph, slot, productService, item => FilterHelperSiplus.CheckArticleEnvironment(device, item, productService)))
          {
            continue;
          }
        }

        filterItems.Add(catalogItem);
      }

      return filterItems;
    }
  }
}
