/*
 * Builds the property-grid items for one article from the definitions of its device type, keeping
 * those whose conditions hold. Before adding them, it fills in limits and defaults for the two
 * sum-current settings from the article's catalogue data. SetSumCurrent caps the value at the
 * article's MaxSumCurrent, or at 4 A when that is missing, and starts it at 0. SetSumCurrent400V
 * caps it at SumCurrent400V and starts it at half of that. A null article, no definitions or no
 * surviving items give an empty container.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections.Generic;
using Cyravex.PropertyGrid;
using Cyravex.SelectionTool.Business.Filters.ArticlePropertiesFilter;

namespace Cyravex.SelectionTool.Business.Filters.ArticlePropertiesFilter
{
	public class ArticlePropertyFilterEt200Pro : IArticlePropertyFilter
	{

		public PropertyGridKeyValueContainer GetFilteredPropertyItems(Article article, ISolutionGraph solutionGraph, IProductService productService)
		{
			var propertyGridKeyValueContainer = new PropertyGridKeyValueContainer();
			if (null == article)
			{
				return propertyGridKeyValueContainer;
			}

			var productData = solutionGraph.GetDevice(article);
			var propertyGridItemList = new System.Collections.Generic.List<PropertyGridItem>();
			var deviceFamily = productService.GetDeviceFamily(productData.DeviceTypeId);
			var propertyList = productService.GetArticleProperties(deviceFamily,
				new DeviceType(productData.DeviceTypeId, deviceFamily));
			if (!propertyList.Any())
			{
				return propertyGridKeyValueContainer;
			}

			// Keys that fail their condition never reach the switch, so the helpers below only
			// touch items that will be displayed.
			foreach (var key in propertyList.Keys.Where(key => ConditionEvaluator.Evaluate(article, propertyList.GetKeyValue(key), productService)))
			{
				switch (key.SettingName)
				{
					case "SumCurrent":
						SetSumCurrent(article, productService, key);
						propertyGridItemList.Add(key);
						break;
					case "SumCurrent400V":
						SetSumCurrent400V(article, productService, key);
						propertyGridItemList.Add(key);
						break;
					default:
						propertyGridItemList.Add(key);
						break;
				}
			}

			if (propertyGridItemList.Count > 0)
			{
				propertyGridKeyValueContainer = new PropertyGridKeyValueContainer
				{
					KeyValueContainer = article,
					PropertyGridItems = propertyGridItemList
				};
			}

			return propertyGridKeyValueContainer;
		}

		/// <summary>
		/// The key must be a numeric up-down item, or the cast throws. Max is the invariant-culture
		/// string of the article's MaxSumCurrent, with a fixed 4 A when that value is null.
		/// </summary>
		private static void SetSumCurrent(Article article, IProductService productService, PropertyGridItem key)
		{
			var maxSumCurrentProperty = productService.GetArticlePropertyValue(article.Mlfb, "MaxSumCurrent");
			if (maxSumCurrentProperty.IsNull)
			{
				maxSumCurrentProperty = Cyravex.Units.ValueWithUnit.Create(4d, Cyravex.Units.Unit.Ampere);
			}
			((PropertyGridNumericUpDownItem)key).Max = maxSumCurrentProperty.ToString(System.Globalization.CultureInfo.InvariantCulture);
			// Default and current value are both reset to "0" on every run, so any value entered
			// before is overwritten.
			key.DefaultValue = "0";
			key.CurrentValue = key.DefaultValue;
		}

		/// <summary>
		/// Max comes straight from the article's SumCurrent400V text, and the default is half of
		/// it. For example, "10" gives "5". double.Parse throws a FormatException if that text is
		/// not a plain invariant-culture number.
		/// </summary>
		private static void SetSumCurrent400V(Article article, IProductService productService, PropertyGridItem key)
		{
			((PropertyGridNumericUpDownItem)key).Max =
				productService.GetArticlePropertyValue(article.Mlfb, "SumCurrent400V").AsString();
			key.DefaultValue = ((double.Parse(((PropertyGridNumericUpDownItem)key).Max, System.Globalization.CultureInfo.InvariantCulture) / 2)).ToString(System.Globalization.CultureInfo.InvariantCulture);
			key.CurrentValue = key.DefaultValue;
		}
	}
}
