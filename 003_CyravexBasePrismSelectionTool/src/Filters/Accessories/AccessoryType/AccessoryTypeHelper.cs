/*
 * Static helpers that accessory type filters use to read article properties through the product
 * service and to select or hide values in a product definition graph. GetMemoryCardsMapping finds
 * each option value's article and reads its "Memory" property. SelectArticleOfArticleGroup finds
 * the article of each value and checks article group membership before it selects and hides. Every
 * selection goes through ProcessorValueHelper.SetOptionValue: article values with the count given
 * by the caller, list values with a count of 0.
 */
using System.Linq;
using Cyravex.Business.ProductDefinition.Helper;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.Article;
using Cyravex.Business.ProductDefinition.Model.Associations;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Business.SelectionTool.Services;
using System.Collections.Generic;
using Cyravex.Units;

namespace Cyravex.Base.Prism.SelectionTool.Filters.Accessories.AccessoryType
{
	public class AccessoryTypeHelper
	{
		static Article ArticleForArticleOptionValue(OptionValue optionListValue)
		{
			// Takes the target of the first CountAssociation edge that points to an Article, or
			// null when the value has no such edge.
			return optionListValue.Edges.OfType<CountAssociation>().Where(e => e.Target is Article).Select(e => e.Target).OfType<Article>().FirstOrDefault();
		}

		public static string GetAccessoryType(IProductService productService, string mlfb)
		{
			return productService.GetArticlePropertyValue(mlfb, "AccessoryType").AsString(null, false);
		}

		public static int GetCpuPreferredMemoryCardSize(string catalogMlfb, IProductService productService)
		{
			// Only the first returned value is used as the preferred size; MemoryCardCpu treats 0
			// as having no preference.
			var cpuPreferredMemoryCardSize = productService.GetArticlePropertyValues(catalogMlfb, "PreferredMemoryCardSize");
			return cpuPreferredMemoryCardSize.First().AsInt();
		}

		public static IDictionary<OptionValue, int> GetMemoryCardsMapping(IProductDefinitionGraph accessoryTypeGraph, ArticleOption selector, IProductService productService)
		{
			var memoryCardSizeMemoryCardDictionary = new Dictionary<OptionValue, int>();
			var optionValues = accessoryTypeGraph.GetOptionValues(selector);
			foreach (var memoryCardOptionValue in optionValues)
			{
				var memoryCardArticle = ArticleForArticleOptionValue(memoryCardOptionValue);
				// Option values with no linked article are skipped, so they never appear in the
				// mapping.
				if (memoryCardArticle == null)
				{
					continue;
				}

				var memoryValueWithUnit = productService.GetArticlePropertyValues(memoryCardArticle.Mlfb, "Memory").First();
				var memorySize = memoryValueWithUnit.AsInt();
				// A null Memory property leaves the card out of the map, even though AsInt was
				// already read above.
				if (memoryValueWithUnit.IsNull)
				{
					continue;
				}

				// The indexer is used, so a repeated option value overwrites its earlier size
				// instead of throwing.
				memoryCardSizeMemoryCardDictionary[memoryCardOptionValue] = memorySize;
			}

			return memoryCardSizeMemoryCardDictionary;
		}

		public static void SelectArticleOptionValue(IProductDefinitionGraph graph, ArticleOption list, OptionValue listValue, int articleCount)
		{
			ProcessorValueHelper.SetOptionValue(graph, list, true, listValue, articleCount, true);
		}

		/// <summary>
		/// In each article option of the groups, hides the values whose article is in
		/// <paramref name="hiddenArticleGroup"/> (none when null) and selects the first value whose
		/// article is in <paramref name="articleGroup"/>; an option without such a value is left as it is.
		/// </summary>
		public static void SelectArticleOfArticleGroup(IProductDefinitionGraph graph, IEnumerable<Group> accessoryGroups, IProductService productService, string articleGroup, string hiddenArticleGroup)
		{
			// The options of all the groups are flattened into one list, and only article options
			// are kept.
			foreach (var option in accessoryGroups.SelectMany(graph.GetOptionsFromGroup).OfType<ArticleOption>().ToList())
			{
				// Values without an article are dropped here, so the later GetArticle(value).Mlfb
				// calls never run on a null article.
				var optionValues = graph.GetOptionValues(option).OfType<ArticleOptionValue>().Where(value => graph.GetArticle(value) != null).ToList();
				var selectedValue = optionValues.FirstOrDefault(value => productService.IsMemberOfArticleGroup(graph.GetArticle(value).Mlfb, articleGroup));
				if (selectedValue == null)
				{
					continue;
				}

				// Values are hidden only in options that also contain a value from articleGroup,
				// because options without one were already skipped above.
				if (hiddenArticleGroup != null)
				{
					optionValues.Where(value => productService.IsMemberOfArticleGroup(graph.GetArticle(value).Mlfb, hiddenArticleGroup)).ToList().ForEach(value => value.DefaultVisible = false);
				}

				// The chosen value is selected with a count of 1.
				SelectArticleOptionValue(graph, option, selectedValue, 1);
			}
		}

		public static void SelectListValue(IProductDefinitionGraph graph, OptionList list, OptionListValue listValue)
		{
			// List values are set with a count of 0, unlike article values.
			ProcessorValueHelper.SetOptionValue(graph, list, true, listValue, 0, true);
		}
	}
}
