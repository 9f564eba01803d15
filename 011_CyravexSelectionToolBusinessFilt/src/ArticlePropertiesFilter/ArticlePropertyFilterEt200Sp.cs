/*
 * Builds the editable article property list for an ET 200SP device. It finds the article's device
 * in the solution graph, loads the property definitions for that device's family and type, and
 * keeps those whose condition holds for the article. Sum current, 500 V sum current and input
 * address space then get limits and defaults from article data or device calculations. The control
 * base unit configuration property is shown only when configuration control is enabled on the
 * device. The result ties the article to the kept items, or is an empty container when nothing
 * applies.
 */
using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific.IoSystems.Sp;
using Cyravex.Collections.Generic;
using Cyravex.PropertyGrid;
using Cyravex.Units;
using ArticleProperty = Cyravex.Business.SelectionTool.Model.ArticleProperties.Keys;

namespace Cyravex.SelectionTool.Business.Filters.ArticlePropertiesFilter
{
  public class ArticlePropertyFilterEt200Sp : IArticlePropertyFilter
  {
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
      if(device == null)
      {
        return result;
      }

      var filteredList = new System.Collections.Generic.List<PropertyGridItem>();


      var deviceFamilyItem = productService.GetDeviceFamily(device.DeviceTypeId);
      var propertyList = productService.GetArticleProperties(deviceFamilyItem, new DeviceType(device.DeviceTypeId, deviceFamilyItem));

      foreach (var key in propertyList.Keys.Where(key => ConditionEvaluator.Evaluate(article, propertyList.GetKeyValue(key), productService)))
      {
        switch (key.SettingName)
        {
          case ArticleProperty.SumCurrent:
            // AL modules use fixed limits and skip the device-based calculation, and the break
            // inside the if stops the general path from running for them.
            if (IsAlArticle(article, productService))
            {
              SetMaxSumCurrentForAlModule(key);
              filteredList.Add(key);
              break;
            }
            var maxSumCurrent = Et200SpHelper.CalculateMaxSumCurrent(device, article.Mlfb, productService);

            // A computed maximum of 0 A or less drops the sum current property for this article
            // instead of showing a range with no room in it.
            if (maxSumCurrent > ValueWithUnit.Create(0, Unit.Ampere))
            {
              SetMaxSumCurrent(key, maxSumCurrent);
              filteredList.Add(key);
            }

            break;

          case ArticleProperty.SumCurrent500V:
            SetSumCurrent500V(article, productService, key);
            filteredList.Add(key);
            break;

          // Added only when the device's configuration control flag is set; otherwise the break
          // skips it.
          case ArticleProperty.ConfigurationControlBaseUnit:
            if (!ShouldShowConfigurationControlBaseUnitProperty(article, solutionGraph))
            {
              break;
            }
            filteredList.Add(key);
            break;

          case ArticleProperty.AddressSpaceInput:
            SetAddressSpaceInput(article, productService, key);
            filteredList.Add(key);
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
    /// Reads the article's input address space. If it has no value the item stays listed but is
    /// disabled; otherwise its maximum becomes that value in bytes.
    /// </summary>
    private static void SetAddressSpaceInput(Article article, IProductService productService, PropertyGridItem key)
    {
      var addressSpaceInput = productService.GetPropertyValueById(article.Mlfb, "AdressSpaceInput", false);
      if (addressSpaceInput.IsNull)
      {
        key.Enabled = false;
      }
      else
      {
        var keyRange = key as PropertyGridNumericUpDownItem;
        keyRange.Max = addressSpaceInput.AsUnit(Unit.Byte).AsString();
      }
    }

    private static bool IsAlArticle(Article module, IProductService productService)
    {
      return productService.IsMemberOfDeviceType(module.Mlfb, DeviceTypes.IoSystems.Al);
    }

    /// <summary>
    /// Sets the maximum in amperes and a default derived from it by the helper. A current value is
    /// only filled in when empty, so an existing user entry is kept.
    /// </summary>
    private static void SetMaxSumCurrent(PropertyGridItem key, ValueWithUnit maxSumCurrent)
    {
      var keyRange = key as PropertyGridNumericUpDownItem;
      keyRange.Max = maxSumCurrent.AsUnit(Unit.Ampere).AsString();
      key.DefaultValue = Et200SpHelper.CalculateDefaultSumCurrent(maxSumCurrent).AsString();
      if (string.IsNullOrEmpty(key.CurrentValue))
      {
        key.CurrentValue = key.DefaultValue;
      }
    }

    /// <summary>
    /// Fixed range for AL modules: maximum 4, default 2, both as invariant text. An empty current
    /// value takes the default.
    /// </summary>
    private static void SetMaxSumCurrentForAlModule(PropertyGridItem key)
    {
      var keyRange = key as PropertyGridNumericUpDownItem;
      keyRange.Max = 4d.ToString(System.Globalization.CultureInfo.InvariantCulture);
      key.DefaultValue = 2d.ToString(System.Globalization.CultureInfo.InvariantCulture);
      if (string.IsNullOrEmpty(key.CurrentValue))
      {
        key.CurrentValue = key.DefaultValue;
      }
    }

    /// <summary>
    /// Minimum and maximum come from the article's own data. The default is the maximum parsed and
    /// re-formatted, so a maximum of "8.0" gives "8". Unlike the other setters, this one always
    /// replaces the current value with the default.
    /// </summary>
    private static void SetSumCurrent500V(Article module, IProductService productService, PropertyGridItem key)
    {
      var keyRange = key as PropertyGridNumericUpDownItem;
      keyRange.Max = productService.GetArticlePropertyValue(module.Mlfb, ArticleProperty.SumCurrent500V).AsString();
      keyRange.Min = productService.GetArticlePropertyValue(module.Mlfb, ArticleProperty.MinSumCurrent500V).AsString();
      key.DefaultValue = double.Parse(keyRange.Max, System.Globalization.CultureInfo.InvariantCulture).ToString(System.Globalization.CultureInfo.InvariantCulture);
      key.CurrentValue = key.DefaultValue;
    }   

    /// <summary>
    /// Reads the device's configuration control property as a string. A missing value means hidden;
    /// bool.Parse accepts "True" or "False" in any case and throws FormatException on any other
    /// text.
    /// </summary>
    private static bool ShouldShowConfigurationControlBaseUnitProperty(Article module, ISolutionGraph solutionGraph)
    {
      if (module == null)
      {
        return false;
      }
      var device = solutionGraph.GetDevice(module);

      var configurationControlEnabled = device.GetProperty(DeviceProperties.Keys.ConfigurationControl) as string;
      return configurationControlEnabled != null && bool.Parse(configurationControlEnabled);
    }
  }
}
