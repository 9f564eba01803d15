/*
 * Accessory type filter that preselects a memory card for a CPU, choosing the smallest card whose
 * size is at least the CPU's preferred size. FilterItems reads that preferred size from the
 * catalog article and stops when it is 0. Otherwise it looks up the option named
 * MemoryCardOptionName in the first accessory group, ranks that option's cards by their Memory
 * size and selects the chosen card with a count of 1. The other interface members return true or
 * pass the MLFBs through unchanged.
 */
using Cyravex.Business.ProductDefinition.Helper;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.Structure;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.Base.Prism.SelectionTool.Filters.Accessories.AccessoryType
{
	public class MemoryCardCpu : IAccessoryTypeFilter
	{
		public const string MemoryCardOptionName = "MicroMemoryCard_ArticlesArticles";
		private readonly IProductService _productService;

		public MemoryCardCpu(IProductService productService)
		{
			_productService = productService;
		}

		public void FilterItems(IProductDefinitionGraph accessoryTypeGraph, string catalogMlfb, IEnumerable<Group> accessoryGroups, Device device, Slot slot, ISolutionGraph solutionGraph)
		{
			var cpuPreferredMemoryCardSize = AccessoryTypeHelper.GetCpuPreferredMemoryCardSize(catalogMlfb, _productService);
			// A preferred size of 0 means no card is preselected.
			if (cpuPreferredMemoryCardSize == 0)
			{
				return;
			}

			var memoryCardOption = GetArticleOption(accessoryTypeGraph, accessoryGroups);
			PreSelectOptionWithPreferredSize(accessoryTypeGraph, memoryCardOption, cpuPreferredMemoryCardSize);
		}

		private void PreSelectOptionWithPreferredSize(IProductDefinitionGraph accessoryTypeGraph, ArticleOption selector, int cpuPreferredMemoryCardSize)
		{
			// Example: with cards of size 2, 4 and 8 and a preferred size of 3, the cards 4 and 8
			// remain, 4 sorts first and is selected. If no card reaches the preferred size, First
			// throws.
			var sizeValue = AccessoryTypeHelper.GetMemoryCardsMapping(accessoryTypeGraph, selector, _productService)
				.Where(kvp => kvp.Value >= cpuPreferredMemoryCardSize)
				.OrderBy(kvp => kvp.Value)
				.First();
			ProcessorValueHelper.SetOptionValue(accessoryTypeGraph, selector, true, sizeValue.Key, 1, true);
		}

		private static ArticleOption GetArticleOption(IProductDefinitionGraph accessoryTypeGraph, IEnumerable<Group> accessoryGroups)
		{
			// Only the first group is searched, and null is returned when there are no groups.
			var onlyGroup = accessoryGroups.FirstOrDefault();
			if (null == onlyGroup)
			{
				return null;
			}
			// First throws if the group has no article option with that name.
			return accessoryTypeGraph.GetOptionsFromGroup(onlyGroup).OfType<ArticleOption>().First(articleOption => articleOption.Name == MemoryCardOptionName);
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
