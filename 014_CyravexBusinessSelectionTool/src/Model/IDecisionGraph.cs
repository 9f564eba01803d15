/*
 * Declares a selection graph on top of Cyravex.Graph.IGraph whose levels form a hierarchy. A
 * device family or a catalog item layer sits above selection groups, groups sit above categories,
 * and categories sit above options. Each Add and Plug overload takes a parent and child pair, so a
 * node can come from a Create method and then be linked under its parent. The Get methods walk
 * these same levels, either from a parent down to its children or from a selection node up to its
 * group or category.
 */
using System;
using System.Collections.Generic;

namespace Cyravex.Business.SelectionTool.Model
{
	public interface IDecisionGraph : Cyravex.Graph.IGraph
	{
		bool HasFilteredItem { get; }

		void Add(DeviceFamily deviceFamily);

		void Add(CatalogItem deviceFamilyLayer);

		void Add(IEnumerable<CatalogItem> filteredItems);

		void Add(DeviceFamily deviceFamily, SelectionGroup group);

		void Add(CatalogItem deviceFamilyLayer, SelectionGroup group);

		void Add(SelectionGroup group, SelectionCategory category);

		void Add(SelectionCategory category, SelectionOption option);

		BooleanOption CreateBooleanOption();

		SearchOption CreateSearchOption();

		SelectionCategory CreateSelectionCategory();

		SelectionGroup CreateSelectionGroup();

		SpinnerOption CreateSpinnerOption();

		DeviceFamily GetDeviceFamily();

		CatalogItem GetDeviceFamilyLayer();

		IEnumerable<CatalogItem> GetFilteredCatalogItems();

		SelectionOption GetSearchOption(DeviceFamily deviceFamily);

		SelectionOption GetSearchOption(CatalogItem deviceFamilyLayer);

		IEnumerable<SelectionCategory> GetSelectionCategories();

		IEnumerable<SelectionCategory> GetSelectionCategories(SelectionGroup group);

		/// <summary>
		/// These two map any selection node to its category or its group.
		/// </summary>
		SelectionCategory GetSelectionCategory(SelectionNode identifiable);

		SelectionGroup GetSelectionGroup(SelectionNode identifiable);

		IEnumerable<SelectionGroup> GetSelectionGroups(DeviceFamily deviceFamily);
		IEnumerable<SelectionGroup> GetSelectionGroups(CatalogItem deviceFamilyLayer);

		IEnumerable<SelectionGroup> GetSelectionGroups(Func<SelectionGroup, bool> predicate);

		IEnumerable<SelectionOption> GetSelectionOptions(SelectionCategory category);

		IEnumerable<SelectionOption> GetSelectionOptions();

		void Plug(DeviceFamily deviceFamily, SelectionGroup group);

		void Plug(SelectionGroup group, SelectionCategory category);

		void Plug(SelectionCategory category, SelectionOption option);

		/// <summary>
		/// Unlike the other Plug overloads, this one links an option straight to a device family,
		/// with no group or category in between.
		/// </summary>
		void Plug(DeviceFamily deviceFamily, SelectionOption option);
	}
}
