/*
 * Fills in default values for module properties on each selected device. Only properties that have
 * no value yet are set. OnDeviceSelected records device graphs, and Then processes them. The
 * device type picks an article-property filter, which lists the settings with their defaults for
 * each module.
 */
using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Filters.ArticlePropertiesFilter;


namespace Cyravex.SelectionTool.Business.Rules.Base
{
	public class BaseSetArticlePropertiesAutoRule : BaseDeviceAutoRule
	{
		protected BaseSetArticlePropertiesAutoRule()
		{
			RuleType = "Auto";
		}

		/// <summary>
		/// Only defers to the base result. Adds no condition of its own.
		/// </summary>
		public override bool When()
		{
			if (!base.When())
			{
				return false;
			}
			return true;
		}

		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			WhenResults.Add(new RuleConstraint { Object = deviceGraph, Rule = this });
		}

		public override void Then()
		{
			base.Then();

			foreach (var deviceGraph in GetWhenResultObjects<ISolutionGraph>())
			{
				// The graph must also be an IGraph to reach its root nodes. Otherwise the rule
				// throws.
				var multipleRootGraph = deviceGraph as IGraph;
				if (multipleRootGraph == null)
				{
					throw new RuleException(this, "device graph is not a graph");
				}

				// The device is taken as the first root node. A missing or non-Device root throws.
				var thisDevice = multipleRootGraph.RootNodes.FirstOrDefault() as Device;

				if (null == thisDevice)
				{
					throw new Exception("device is null");
				}

				var filter = ArticlePropertyFilterFactory.GetArticlePropertyFilter(thisDevice.DeviceTypeId);

				// Device types without a filter are skipped, not treated as errors.
				if (filter == null)
				{
					continue;
				}

				foreach (var module in DeviceHelper.GetModules(deviceGraph, thisDevice, false))
				{
					var items = filter.GetFilteredPropertyItems(module, deviceGraph, ProductService);
					// A module with no property items is skipped.
					if (items.PropertyGridItems == null)
					{
						continue;
					}

					foreach (var item in items.PropertyGridItems)
					{
						var objectWithProperty = (IGraphElement)module;
						var existingValue = objectWithProperty.GetProperty(item.SettingName);

						// Existing values, including ones the user set, are kept. Only null
						// properties receive the default.
						if (existingValue != null)
						{
							continue;
						}

						objectWithProperty.SetProperty(item.SettingName, item.DefaultValue, true);
					}
				}
			}
		}

	}
}
