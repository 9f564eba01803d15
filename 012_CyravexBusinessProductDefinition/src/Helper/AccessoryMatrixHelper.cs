namespace Cyravex.Business.ProductDefinition.Helper
{
    using Cyravex.Business.ProductDefinition.Model;
    using Cyravex.Business.ProductDefinition.Model.AccessoryMatrix;
    using Cyravex.Business.ProductDefinition.Model.Article;
    using Cyravex.Business.ProductDefinition.Model.Structure;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Reads the accessory matrix: the accessory mappings attached to the module mappings that match a
    /// main module, and one pattern that an accessory order number must match to be allowed. Like the
    /// mappings themselves, the patterns are not anchored.
    /// </summary>
    public static class AccessoryMatrixHelper
    {
        /// <summary>
        /// Matches no order number; used when no accessory mapping applies.
        /// </summary>
        private const string NoAccessory = "(?!)";

        /// <summary>
        /// The accessory mappings of the container attached to its module mappings that match the
        /// main module, over connections named after the value or not named at all.
        /// </summary>
        public static IEnumerable<ArticleMapping> GetAccessoryMappings(IProductDefinitionGraph graph, string mainModuleMlfb, ArticleMappingContainer container, string associatedValueName)
        {
            return graph.GetAllModuleMappingsForContainer(container)
                .Where(moduleMapping => new Regex(moduleMapping.MlfbRegex).IsMatch(mainModuleMlfb))
                .SelectMany(moduleMapping => graph.GetAttachedAccessoryMappings(moduleMapping, associatedValueName))
                .Distinct();
        }

        /// <summary>
        /// The accessories of the graph, loose ones included, that the accessory matrix allows for
        /// the main module.
        /// </summary>
        public static IEnumerable<Article> GetAllowedAccessories(this IProductDefinitionGraph graph, string mainModuleMlfb)
        {
            var regex = GetCombinedAccessoryRegex(graph, mainModuleMlfb);
            return graph.GetArticles().Where(article => article.ArticleType == ArticleTypes.Accessory && regex.IsMatch(article.Mlfb));
        }

        /// <summary>
        /// One pattern matching whatever one of the mappings matches; without mappings it matches
        /// nothing.
        /// </summary>
        public static Regex GetCombinedAccessoryRegex(IEnumerable<ArticleMapping> accessoryMappings)
        {
            var patterns = accessoryMappings.Select(mapping => "(?:" + mapping.MlfbRegex + ")").Distinct().ToList();
            return new Regex(patterns.Any() ? string.Join("|", patterns) : NoAccessory);
        }

        /// <summary>
        /// The pattern of all accessories the accessory matrix allows for the main module.
        /// </summary>
        public static Regex GetCombinedAccessoryRegex(IProductDefinitionGraph graph, string mainModuleMlfb)
        {
            var moduleMappings = graph.GetAllArticleMappingsForArticle(mainModuleMlfb, ArticleMappingType.M, ArticleMappingContainerType.AccessoryMatrix);
            return GetCombinedAccessoryRegex(moduleMappings.SelectMany(moduleMapping => graph.GetAttachedAccessoryMappings(moduleMapping)));
        }

        /// <summary>
        /// Throws when the option value has no Article target; only the first Article is checked.
        /// </summary>
        public static bool MatchesMlfb(Regex regex, ArticleOptionValue articleOptionValue)
        {
            var article = articleOptionValue.Edges.Select(e => e.Target).OfType<Article>().First();
            return regex.IsMatch(article.Mlfb);
        }
    }
}
