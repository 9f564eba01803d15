/*
 * Works out which slot types an article may occupy in a product definition graph and uses that to
 * hide article option values. Accessories are matched through accessory-matrix mappings whose Mlfb
 * regex matches the article, other articles through module mappings in slot containers.
 * GetSlotTypes feeds the IsAllowed overloads that FilterAccessories applies, while
 * IsLooseAccessory drives FilterLooseAccessories. Both filters only set DefaultVisible to false
 * and never back to true, so a value hidden by an earlier call stays hidden.
 */
namespace Cyravex.Business.ProductDefinition.Helper
{
    using Cyravex.Business.ProductDefinition.Model;
    using Cyravex.Business.ProductDefinition.Model.AccessoryMatrix;
    using Cyravex.Business.ProductDefinition.Model.Article;
    using Cyravex.Business.ProductDefinition.Model.Structure;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;

    public static class SlotTypeHelper
    {
        /// <summary>
        /// Hides each option value whose article shares no slot type name with allowedSlots, so an
        /// empty allowedSlots hides all of them.
        /// </summary>
        public static void FilterAccessories(IProductDefinitionGraph graph, ArticleOption articleOption, IEnumerable<string> allowedSlots)
        {
            // Hashset anstatt List für schnellere Suche.
            var allowed = new HashSet<string>(allowedSlots);
            foreach (var articleOptionValue in articleOption.Edges.Select(e => e.Target).OfType<ArticleOptionValue>()
                .Where(articleOptionValue => !IsAllowed(graph, allowed, articleOptionValue)))
            {
                articleOptionValue.DefaultVisible = false;
            }
        }

        public static void FilterLooseAccessories(IProductDefinitionGraph graph, ArticleOption articleOption)
        {
            foreach (var articleOptionValue in articleOption.Edges.Select(e => e.Target).OfType<ArticleOptionValue>()
                .Where(articleOptionValue => !IsLooseAccessory(graph, articleOptionValue)))
            {
                articleOptionValue.DefaultVisible = false;
            }
        }

        private static IEnumerable<ArticleMapping> GetMappingForAccessory(IProductDefinitionGraph graph, Article article)
        {
            // The regex filter below runs lazily and builds a new Regex per mapping on each
            // enumeration; IsMatch finds the pattern anywhere in the Mlfb unless the pattern
            // anchors itself.
            var mappings = graph.GetAllMappingContainers(ArticleMappingContainerType.AccessoryMatrix)
                    .SelectMany(graph.GetAllAccessoryMappingsForContainer);

            // Mlfb passt?
            return mappings.Where(m => new Regex(m.MlfbRegex).IsMatch(article.Mlfb));
        }

        /// <summary>
        /// Falls back to 0 when no incoming edge comes from a SlotType; with several such parents
        /// only the first one returned counts.
        /// </summary>
        private static int GetParentSorting(SlotType slot)
        {
            var firstOrDefault = slot
                .GetIncomingEdges()
                .Select(e => e.Source)
                .OfType<SlotType>()
                .FirstOrDefault();
            return firstOrDefault != null ? firstOrDefault.Sorting : 0;
        }

        public static IEnumerable<SlotType> GetSlotTypes(IProductDefinitionGraph graph, Article article)
        {
            // Accessories get the distinct slot types of every accessory-matrix mapping whose
            // regex matches their Mlfb.
            if (article.ArticleType == ArticleTypes.Accessory)
            {
                return GetMappingForAccessory(graph, article)
                    .SelectMany(graph.GetSlotTypesForArticleMapping)
                    .Distinct();
            }

            // Other articles get every slot type in the graph except those listed by matching
            // module mappings, so an article that no module mapping matches gets all slot types.
            var modules = graph.GetAllMappingContainers(ArticleMappingContainerType.Slots)
                .SelectMany(graph.GetAllModuleMappingsForContainer);

            // alle Steckplätze
            var allSlots = graph.GetAllSlotTypes();

            // Steckplätze welche für das Modul zugelässig sind
            var slotsOfModule = modules.Where(m => new Regex(m.MlfbRegex).IsMatch(article.Mlfb))
                .SelectMany(graph.GetSlotTypesForArticleMapping)
                .Distinct();
            return allSlots.Except(slotsOfModule);
        }

        /// <summary>
        /// Ties on a slot's own Sorting are broken by the Sorting of its first parent slot type.
        /// </summary>
        public static IOrderedEnumerable<SlotType> GetSortedSlots(this IProductDefinitionGraph graph)
        {
            return graph
                .GetAllSlotTypes()
                .OrderBy(s => s.Sorting)
                .ThenBy(GetParentSorting);
        }

        public static bool IsAllowed(IProductDefinitionGraph graph, IEnumerable<string> allowedSlots, ArticleOptionValue articleOptionValue)
        {
            // First throws if the option value has no edge to an Article.
            var article = articleOptionValue.Edges.Select(e => e.Target).OfType<Article>().First();
            return IsAllowed(graph, allowedSlots, article);
        }

        public static bool IsAllowed(IProductDefinitionGraph graph, IEnumerable<string> allowedSlots, Article article)
        {
            // Example: allowedSlots {"S1","S2"} and slot names {"S2","S5"} share "S2", so the
            // article is allowed; names must match exactly, case included.
            var stepNames = GetSlotTypes(graph, article).Select(s => s.Name);
            // ist ein, in der stepNames enthaltener Steckplatz auch allowed?
            return allowedSlots.Intersect(stepNames).Any();
        }

        public static bool IsAllowed(IProductDefinitionGraph graph, string slot, string accessoryMlfb, string moduleMlfb)
        {
            // ToList fixes both lookups, so the Contains check below tests a list instead of
            // re-running a query per candidate.
            var accessoryMappings = graph.GetAllArticleMappingsForArticle(accessoryMlfb, ArticleMappingType.A, ArticleMappingContainerType.AccessoryMatrix).ToList();
            var moduleMappings = graph.GetAllArticleMappingsForArticle(moduleMlfb, ArticleMappingType.M, ArticleMappingContainerType.AccessoryMatrix).ToList();

            // Only accessory mappings attached to one of the module's mappings and also found for
            // the accessory Mlfb count; the first one listing a slot type named slot returns true,
            // otherwise the result is false.
            foreach (var accessoryMapping in moduleMappings.SelectMany(moduleMapping => graph.GetAttachedAccessoryMappings(moduleMapping))
                .Where(accessoryMapping => accessoryMappings.Contains(accessoryMapping)))
            {
                var slots = graph.GetSlotTypesForArticleMapping(accessoryMapping).Select(slotType => slotType.Name).ToList();
                if (slots.Contains(slot))
                {
                    return true;
                }
            }

            return false;
        }

        public static bool IsLooseAccessory(IProductDefinitionGraph graph, ArticleOptionValue articleOptionValue)
        {
            var article = articleOptionValue.Edges.Select(e => e.Target).OfType<Article>().First();
            if (article.ArticleType != ArticleTypes.Accessory)
            {
                return false;
            }
            var mappings = GetMappingForAccessory(graph, article);

            // Mappings ist lose wenn einer isLooseArticle ist
            return mappings != null && mappings.Any(map => map.IsLooseArticle);
        }
    }
}
