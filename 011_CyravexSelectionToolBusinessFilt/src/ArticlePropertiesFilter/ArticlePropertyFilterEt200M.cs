/*
 * Builds the property-grid items shown for one article. It looks up the article's device, derives
 * the device family and property definitions from the device type id, and keeps only the
 * definitions whose stored conditions hold for the article. Two settings get special handling on
 * the way: "RackLengthActiv" is re-emitted as a "RackLength" combo box, and the 24 V infeed
 * setting is gated by the shared Dc24VInfeed action. A null article, an empty definition list or
 * no surviving items all yield an empty container.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections.Generic;
using Cyravex.PropertyGrid;
using Cyravex.SelectionTool.Business.Filters.ArticlePropertiesFilter;

namespace Cyravex.SelectionTool.Business.Filters.ArticlePropertiesFilter
{
	public class ArticlePropertyFilterEt200M : IArticlePropertyFilter
	{

		public PropertyGridKeyValueContainer GetFilteredPropertyItems(Article article, ISolutionGraph solutionGraph, IProductService productService)
		{
			var propertyGridKeyValueContainer = new PropertyGridKeyValueContainer();
			if (null == article)
			{
				return propertyGridKeyValueContainer;
			}

			// The device's DeviceTypeId selects both the family and the set of property
			// definitions, so every item comes from that device type.
			var productData = solutionGraph.GetDevice(article);
			var propertyGridItemList = new System.Collections.Generic.List<PropertyGridItem>();
			var deviceFamily = productService.GetDeviceFamily(productData.DeviceTypeId);
			var propertyList = productService.GetArticleProperties(deviceFamily,
				new DeviceType(productData.DeviceTypeId, deviceFamily));
			if (!propertyList.Any())
			{
				return propertyGridKeyValueContainer;
			}

			// A key is kept only when ConditionEvaluator accepts the article against the
			// conditions stored under that key. Grid order follows the order of propertyList.Keys.
			foreach (var key in propertyList.Keys.Where(key => ConditionEvaluator.Evaluate(article, propertyList.GetKeyValue(key), productService)))
			{
				switch (key.SettingName)
				{
					// Any earlier "RackLength" item is removed first, so the renamed copy built
					// here does not sit next to it twice. The copy takes every field from this
					// key. The cast requires the key to be a combo box item, otherwise it throws
					// InvalidCastException.
					case "RackLengthActiv":
						if (propertyGridItemList.Any(propGrid => propGrid.SettingName == "RackLength"))
						{
							propertyGridItemList.RemoveAll(propGrid => propGrid.SettingName == "RackLength");
						}

						var pgCmb = new PropertyGridComboBoxItem(
							new KeyValueContainer<string, object>
							{
								Properties =
                                {
                                    {"Topic", key.Topic},
                                    {"SettingName", "RackLength"},
                                    {"Description", key.Description},
                                    {"ValueType", key.ValueType},
                                    {"DefaultValue", key.DefaultValue},
                                    {"CurrentValue", key.CurrentValue},
                                    {"Enabled", key.Enabled},
                                    {"PossibleValues", ((PropertyGridComboBoxItem) key).PossibleValues}
								}
							});
						propertyGridItemList.Add(pgCmb);
						break;
					// Only the display predicate of the shared action is used here. The key is
					// added unchanged.
					case "InfeedBySeparateDc24VoltPowerSupply":
						if (!FilterActions.Dc24VInfeed.ShouldDisplay(article, productService, solutionGraph))
						{
							break;
						}
						propertyGridItemList.Add(key);
						break;
					default:
						propertyGridItemList.Add(key);
						break;
				}
			}

			// An empty item list leaves the empty container from the start, the same result as a
			// null article.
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
	}
}
