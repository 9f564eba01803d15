/*
 * Filters an article's property list using a set of filter actions keyed by setting name.
 * Properties whose condition holds and that have no action are kept as they are. A property that
 * has an action is shown only if the action allows it, and then the action sets its defaults. The
 * factory decides which actions each device type gets.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections.Generic;
using Cyravex.PropertyGrid;

namespace Cyravex.SelectionTool.Business.Filters.ArticlePropertiesFilter
{
  class ConfigurableArticlePropertiesFilter : IArticlePropertyFilter
  {
    /// <summary>
    /// Holds at most one action per setting name. Dictionary.Add throws ArgumentException if two
    /// actions passed to the constructor share a setting name.
    /// </summary>
    private readonly IDictionary<string, FilterAction> _filterActions = new Dictionary<string, FilterAction>();
    public ConfigurableArticlePropertiesFilter(IEnumerable<FilterAction> filterActions)
    {
      foreach (var action in filterActions)
      {
        _filterActions.Add(action.SettingName, action);
      }
    }

    /// <summary>
    /// Returns an empty container for a null article or when no property passes. Otherwise the kept
    /// items are bound to the article.
    /// </summary>
    public PropertyGridKeyValueContainer GetFilteredPropertyItems(Article article, ISolutionGraph solutionGraph, IProductService productService)
    {
      var result = new PropertyGridKeyValueContainer();

      if (article == null)
      {
        return result;
      }

      var device = solutionGraph.GetDevice(article);

      var deviceFamilyItem = productService.GetDeviceFamily(device.DeviceTypeId);
      var propertyList = productService.GetArticleProperties(deviceFamilyItem, new DeviceType(device.DeviceTypeId, deviceFamilyItem));
      var filteredList = new System.Collections.Generic.List<PropertyGridItem>();

      foreach (var key in propertyList.Keys.Where(key => ConditionEvaluator.Evaluate(article, propertyList.GetKeyValue(key), productService)))
      {
        if (_filterActions.ContainsKey(key.SettingName))
        {
          var settingFilter = _filterActions[key.SettingName];
          // ShouldDisplay runs before SetDefaults, so defaults are only written to items that will
          // be shown.
          if (settingFilter.ShouldDisplay(article, productService, solutionGraph))
          {
            settingFilter.SetDefaults(productService, solutionGraph, article, key);
            filteredList.Add(key);
          }
        }
        else
        {
          filteredList.Add(key);
        }
      }

      if (filteredList.Count > 0)
      {
        result = new PropertyGridKeyValueContainer
        {
          KeyValueContainer = article,
          PropertyGridItems = filteredList
        };
      }

      return result;
    }
    
  }
}
