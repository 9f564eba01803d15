/*
 * Builds the editable article property list for a HCS4200 device. It finds the article's device in
 * the solution graph, loads the property definitions for that device's family and type, and keeps
 * only those whose condition holds for the article. The power capacity property gets an upper
 * bound that depends on the article's product group. The result ties the article to the kept
 * items, or is an empty container when nothing applies.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific.IoSystems.Siplus_Hcs;
using Cyravex.Collections.Generic;
using Cyravex.PropertyGrid;
using ArticleProperty = Cyravex.Business.SelectionTool.Model.ArticleProperties.Keys;
using ArticleGroup = Cyravex.Business.SelectionTool.Model.ArticleProperties.Values.ArticleGroup;
using SupplyVoltage = Cyravex.Business.SelectionTool.Model.DeviceProperties.Values.SupplyVoltage230V277Vac;

namespace Cyravex.SelectionTool.Business.Filters.ArticlePropertiesFilter
{
  public class ArticlePropertFilterHcs4200 : IArticlePropertyFilter
  {
    /// <summary>
    /// Upper bound, as text, for power capacity on articles in the low-end power output module
    /// group.
    /// </summary>
    private const string MaxPowerCapacityLowend = "16";

    /// <summary>
    /// True when the device's 230V/277V AC supply voltage property, read as a string, equals the
    /// 230 V AC value.
    /// </summary>
    private static bool CheckIfStandardPowerSupply(Cyravex.Business.Model.IBusinessObject device)
    {
      return GraphPropertiesHelper.GetStringPropery((Cyravex.Graph.IGraphElement)device, DeviceProperties.Keys.SupplyVoltage230V277Vac) == SupplyVoltage.Ac230;
    }

    /// <summary>
    /// Returns an empty container if the article is null, if the graph has no device for it, or if
    /// no property passes its condition.
    /// </summary>
    public PropertyGridKeyValueContainer GetFilteredPropertyItems(Article article, ISolutionGraph solutionGraph, IProductService productService)
    {
      var result = new PropertyGridKeyValueContainer();

      if (article == null)
      {
        return result;
      }

      var device = solutionGraph.GetDevice(article);
      if (device == null)
      {
        return result;
      }
      
      var filteredList = new System.Collections.Generic.List<PropertyGridItem>();


      var deviceFamilyItem = productService.GetDeviceFamily(device.DeviceTypeId);
      var propertyList = productService.GetArticleProperties(deviceFamilyItem, new DeviceType(device.DeviceTypeId, deviceFamilyItem));

      // Each definition's condition is evaluated against the article, so items that do not apply
      // to this article are never added.
      foreach (var key in propertyList.Keys.Where(key => ConditionEvaluator.Evaluate(article, propertyList.GetKeyValue(key), productService)))
      {
        switch (key.SettingName)
        {
          case ArticleProperty.PowerCapacity:
            // Low-end membership takes priority; the midrange maximum is computed for every power
            // capacity key but only used for articles outside that group.
            var lowPower = productService.IsMemberOfArticleGroup(article.Mlfb, ArticleGroup.PowerOutputModuleLowend);
            var maxPowerCapacityMidrange = Cyravex.Business.SelectionTool.Specific.IoSystems.Siplus_Hcs.Helper.GetMaxPowerCapacityMidrange(device);

            // The midrange value is formatted with the invariant culture, so a value of 24 becomes
            // "24" whatever the user's locale.
            var entry = GetKeyWithChangedMaxPowerSupply(key, lowPower ? MaxPowerCapacityLowend : maxPowerCapacityMidrange.ToString(System.Globalization.CultureInfo.InvariantCulture));
            filteredList.Add(entry);
            break;
          default:
            filteredList.Add(key);
            break;
        }
      }

      if (filteredList.Any())
      {
        result = new PropertyGridKeyValueContainer
        {
          KeyValueContainer = article,
          PropertyGridItems = filteredList
        };
      }

      return result;
    }

    /// <summary>
    /// Only numeric up/down items carry a maximum, so any other item kind is returned unchanged.
    /// The item passed in is changed in place and that same object is returned.
    /// </summary>
    private static PropertyGridItem GetKeyWithChangedMaxPowerSupply(PropertyGridItem key, string maxPowerCapacity)
    {
      var keyRange = key as PropertyGridNumericUpDownItem;

      if (keyRange == null)
      {
        return key;
      }

      keyRange.Max = maxPowerCapacity;
      return keyRange;
    }
  }
}
