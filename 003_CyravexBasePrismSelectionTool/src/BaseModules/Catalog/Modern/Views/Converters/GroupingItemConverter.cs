/*
 * Turns a bound list of catalog item view models into an observable collection of grouping view
 * models, headed by a default "all" group built by CreateDefaultGroup. If the list holds grouping
 * view models, the default group gathers all their children and is inserted before them. Otherwise
 * the default group wraps the whole list. Any other input value yields an empty collection, and
 * the conversion is one-way.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ViewModels.Details;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Logging;
using Cyravex.ServiceLocation;
using Cyravex.Text;
using Microsoft.Practices.Prism;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.Views.Converters
{
	internal class GroupingItemConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var tList = value as IList<CatalogItemViewModel>;
			if (tList == null)
			{
				return new System.Collections.ObjectModel.ObservableCollection<GroupingViewModel>();
			}

			var tGroupingViewModels = tList.OfType<GroupingViewModel>().ToList();

			if (!tGroupingViewModels.Any())
			{
				return new System.Collections.ObjectModel.ObservableCollection<GroupingViewModel>
				{
					CreateDefaultGroup(tList)
				};
			}
			else
			{
				// Children are flattened in group order: for example, groups with 2 and 3 children
				// give a default group with 5 children.
				var tDefaultGroup = CreateDefaultGroup(tGroupingViewModels.SelectMany(group => group.Children));
				tGroupingViewModels.Insert(0, tDefaultGroup);
				return new System.Collections.ObjectModel.ObservableCollection<GroupingViewModel>(tGroupingViewModels);
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}

		private GroupingViewModel CreateDefaultGroup(IEnumerable<CatalogItemViewModel> children)
		{
			var tChildren = children.ToList();
			var tFirstCatalogItemViewModel = tChildren.FirstOrDefault();
			
			try
			{
				var tAllText = ServiceLocator.Current.GetInstance<ITextProvider<string>>().GetText("PortView.DEVTYP.All");
				// Meta infos come from the first child, so they are null when the list is empty.
				var tGroupingViewModel = new GroupingViewModel(new CatalogItem(null, tAllText, null, "Grouping", null), tFirstCatalogItemViewModel?.MetaInfos, false);
				tGroupingViewModel.Children.AddRange(tChildren);
				return tGroupingViewModel;
			}
			catch(Exception ex)
			{
				// On failure the error is logged and null is returned, so the resulting collection
				// then holds a null entry.
				ServiceLocator.Current.GetInstance<ILogger>().Error(new CatalogPresenterException("Could no generate summary group. Look at inner exception.", ex), this);
				return null;
			}
		}
	}
}
