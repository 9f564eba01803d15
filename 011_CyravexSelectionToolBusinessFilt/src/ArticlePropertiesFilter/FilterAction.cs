/*
 * Immutable pairing of a setting name with a predicate that decides whether the setting is shown
 * and an action that fills in its grid item.
 */
using System;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.PropertyGrid;

namespace Cyravex.SelectionTool.Business.Filters.ArticlePropertiesFilter
{
	internal class FilterAction
	{
		/// <summary>
		/// The two delegates take their arguments in different orders: the predicate takes the
		/// article first, the setter takes the product service first.
		/// </summary>
		public FilterAction(string settingName, Func<Article, IProductService, ISolutionGraph, bool> shouldDisplay,
			Action<IProductService, ISolutionGraph, Article, PropertyGridItem> setDefaults)
		{
			this.ShouldDisplay = shouldDisplay;
			this.SetDefaults = setDefaults;
			this.SettingName = settingName;
		}

		public Action<IProductService, ISolutionGraph, Article, PropertyGridItem> SetDefaults { get; private set; }
		public string SettingName { get; private set; }

		public Func<Article, IProductService, ISolutionGraph, bool> ShouldDisplay { get; private set; }
	}
}
