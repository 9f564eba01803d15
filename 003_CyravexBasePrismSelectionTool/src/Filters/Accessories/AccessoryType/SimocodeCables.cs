/*
 * Accessory type filter that sets up the cable selection according to whether the device already
 * holds an accessory from article group "InitializationModule". FilterItems finds those modules
 * through SolutionProductHelper and passes whether any exist to SelectConnected. SelectConnected
 * needs, in the group named AccessoryGroup, the mode list SelectorKey with its Connect and
 * NoConnect values and the header CableChoiceHeader, and it does nothing if any of them is
 * missing. When modules exist, SetCableForUieOff also hides the current cable option and its
 * article option. HasAccessoriesType always returns true, and MapAccesoryMlfbs returns its input
 * unchanged.
 */
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.Base.Prism.SelectionTool.Filters.Accessories.AccessoryType
{
	public class SimocodeCables : IAccessoryTypeFilter
	{
		public const string AccessoryGroup = "AccessorySelection";
		public const string SelectorKey = "InitModuleConnection";
		public const string SelectorKeyConnect = "Connect";
		public const string SelectorKeyNoConnect = "NoConnect";
		public const string CableChoiceCurrent = "Kabelauswahl_Strom";
		public const string CableChoiceCurrentArticles = "SelectedStandardArticle_Strom";
		public const string CableChoiceHeader = "Kabelauswahl";
		private readonly IProductService _productService;

		public SimocodeCables(IProductService productService)
		{
			_productService = productService;

		}

		private static void SelectConnected(IProductDefinitionGraph accessoryTypeGraph, IEnumerable<Group> accessoryGroups, bool @select)
		{
			var onlyGroup = accessoryGroups.FirstOrDefault(item => item.Name == AccessoryGroup);
			if (null == onlyGroup)
			{
				return;
			}

			var modeList = accessoryTypeGraph.GetOptionsFromGroup(onlyGroup).FirstOrDefault(item => item.Name == SelectorKey) as OptionList;
			if (null == modeList)
			{
				return;
			}

			var connectListValue = accessoryTypeGraph.GetOptionListValuesFromOption(modeList).FirstOrDefault(item => item.Name == SelectorKeyConnect);
			if (null == connectListValue)
			{
				return;
			}

			var disconnectListValue = accessoryTypeGraph.GetOptionListValuesFromOption(modeList).FirstOrDefault(item => item.Name == SelectorKeyNoConnect);
			if (null == disconnectListValue)
			{
				return;
			}

			var cableChoice = accessoryTypeGraph.GetOptionsFromGroup(onlyGroup).FirstOrDefault(item => item.Name == CableChoiceHeader) as HeaderOption;
			if (null == cableChoice)
			{
				return;
			}
			// The header is hidden only when a module exists; otherwise its visibility is left as
			// it was.
			if (@select)
			{
				cableChoice.DefaultVisible = false;
			}
			// Connect is hidden in both cases, while NoConnect stays visible only when there is no
			// module. For example, select = false leaves NoConnect visible and Connect hidden.
			disconnectListValue.DefaultVisible = !@select;
			connectListValue.DefaultVisible = false;
			if (!@select)
			{
				// Without a module, NoConnect is also selected as the mode.
				AccessoryTypeHelper.SelectListValue(accessoryTypeGraph, modeList, disconnectListValue);
			}
		}

		public void FilterItems(IProductDefinitionGraph accessoryTypeGraph, string catalogMlfb, IEnumerable<Group> accessoryGroups, Device device, Slot slot, ISolutionGraph solutionGraph)
		{
			// An existing List is reused; any other sequence is copied once, so both helpers below
			// search the same groups.
			var accessoryGroupList = accessoryGroups as List<Group> ?? accessoryGroups.ToList();

			// The result is materialised so that the two Any calls below test the same list.
			var modules = SolutionProductHelper.GetAccessoryInDeviceByArticleGroup(device, "InitializationModule", solutionGraph, _productService).ToList();

			SelectConnected(accessoryTypeGraph, accessoryGroupList, modules.Any());
			if (modules.Any())
			{
				// The current cable options are hidden only when a module exists; otherwise they
				// are left untouched.
				SetCableForUieOff(accessoryTypeGraph, accessoryGroupList);
			}
		}

		private static void SetCableForUieOff(IProductDefinitionGraph accessoryTypeGraph, IEnumerable<Group> accessoryGroups)
		{
			var onlyGroup = accessoryGroups.FirstOrDefault(item => item.Name == AccessoryGroup);
			if (null == onlyGroup)
			{
				return;
			}
			// Both the current cable option and its article option must exist; if either is
			// missing, nothing is hidden.
			var cableChoiceCurrent = accessoryTypeGraph.GetOptionsFromGroup(onlyGroup).FirstOrDefault(item => item.Name == CableChoiceCurrent);
			if (null == cableChoiceCurrent)
			{
				return;
			}
			var cableChoiceCurrentArticles = accessoryTypeGraph.GetOptionsFromGroup(onlyGroup).FirstOrDefault(item => item.Name == CableChoiceCurrentArticles);
			if (null == cableChoiceCurrentArticles)
			{
				return;
			}
			cableChoiceCurrent.DefaultVisible = false;
			cableChoiceCurrentArticles.DefaultVisible = false;
		}

		public bool HasAccessoriesType(string catalogMlfb, Slot slot, ISolutionGraph solutionGraph)
		{
			return true;
		}

		public IEnumerable<string> MapAccesoryMlfbs(string catalogMlfb, IEnumerable<string> accessoryMlfbs, Device device, Slot slot, ISolutionGraph solutionGraph)
		{
			return accessoryMlfbs;
		}
	}
}
