/*
 * Finds the article numbers that match a product search, along two paths. The static path picks a
 * candidate set from the family and device type filters and drops pseudo articles and articles
 * hidden from search. It keeps those whose number without spaces and dashes, or whose looked-up
 * text, contains the search text, and then keeps only articles with a device type. The configured
 * path handles only the Ipc family: it loads the IPC delivery graph, takes the first model whose
 * prefix fits the searched number, and asks that model's graph whether the number configures it.
 * Many steps return deferred LINQ queries, so product service calls run when the caller enumerates
 * the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Cyravex.Base.Services.Resources;
using Cyravex.Base.ValueObjects.Search;
using Cyravex.Graph;
using Cyravex.Logging;
using Cyravex.Business.ProductDefinition.Helper;
using Cyravex.Business.ProductDefinition.Helper.Ipc;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ServiceLocation;

namespace Cyravex.Base.Prism.SelectionTool.Helper
{
    public static class MlfbSearchHelper
    {
        /// <summary>
        /// Determines whether a given Mlfb can be used in product search.
        /// The PseudoArticles are filtered.
        /// </summary>
        /// <param name="mlfb"></param>
        /// <returns></returns>
        public static Boolean ArticleCanBeUsedInProductSearch(IProductService productService, String mlfb)
        {
            // An article is usable only when it is outside the PseudoArticle group and its
            // HideInProductSearch property reads as false; either condition alone excludes it.
            var isMemberOfPseudoPseudoArticleGroup = productService.IsMemberOfArticleGroup(mlfb, "PseudoArticle");
            var hideInProductSearch = productService.GetArticlePropertyValue(mlfb, "HideInProductSearch").AsBool();

            return !isMemberOfPseudoPseudoArticleGroup && !hideInProductSearch;
        }

        /// <summary>
        /// Filters the given search results to items with at least one device type assigned.
        /// </summary>
        /// <param name="productService"></param>
        /// <param name="searchResults"></param>
        /// <returns></returns>
        private static IEnumerable<SearchResult> ArticlesWithDeviceType(IProductService productService, IEnumerable<SearchResult> searchResults)
        {
            // Deferred: each result costs one device type lookup when it is enumerated.
            // EditionsFilterMode.None is used here whatever edition mode gathered the candidates,
            // so an article whose device types exist only in other editions still passes.
            return searchResults.Where(searchResult => productService.GetDeviceTypesForArticle(searchResult.Mlfb, EditionsFilterMode.None).Any());
        }

        /// <summary>
        /// Yields at most one result, the searched string paired with the base number of the
        /// matched IPC model's graph; every step that fails returns an empty sequence rather than
        /// null.
        /// </summary>
        private static IEnumerable<SearchResult> CompareWithConfiguredIpcMlfb(IXmlResourceService xmlResourceService, IProductService productService, String searchMlfb, String familyFilter, String deviceTypeFilter, Func<String, String> textLookup)
        {
            // An empty family filter means any family and still searches IPC; a family name other
            // than Ipc rules IPC out.
            Boolean familyFilterIsSetAndDoesNotMatch = !String.IsNullOrEmpty(familyFilter) && familyFilter != "Ipc";
            if (familyFilterIsSetAndDoesNotMatch)
                return Enumerable.Empty<SearchResult>();

            if (String.IsNullOrEmpty(searchMlfb) || searchMlfb.Length < 18) // the minimum length for an Ipc MLFB (like 6ES7510-1LA01-0FT1) is 18, so we only want to check the searchMlfb if it has at least this length.
                return Enumerable.Empty<SearchResult>();

            // The first pass loads the graph at family level, only to find which IPC model the
            // searched number belongs to.
            var ipcGraph = DeserializeIpcDeliveryGraph(xmlResourceService, productService, ProductLevels.ProductFamily, "Ipc");
            var ipcModels = IpcBatchSearch.GetIpcModelsMatchingSearchPrefix(ipcGraph, searchMlfb);
            // When several models match the prefix, only the first is tried.
            var ipcModel = ipcModels.FirstOrDefault();
            if (ipcModel == null)
                return Enumerable.Empty<SearchResult>();

            // A device type filter must name exactly this model; an empty one accepts it.
            if (!String.IsNullOrEmpty(deviceTypeFilter) && deviceTypeFilter != ipcModel.Name)
                return Enumerable.Empty<SearchResult>();

            // The second pass loads the graph for just that model at product type level; it comes
            // back null when no Ipc graph path is configured.
            var ipcModelGraph = DeserializeIpcDeliveryGraph(xmlResourceService, productService, ProductLevels.ProductType, ipcModel.Name);
            if (ipcModelGraph == null)
                return Enumerable.Empty<SearchResult>();

            var selectedProductType = ipcModelGraph.GetSelectedProductType();
            // When the query reports success for the searched number, the result pairs the
            // searched string, unchanged, with the base number read from the same graph and
            // product type.
            if (IpcQueries.SelectListValuesForMlfbConfiguration(ipcModelGraph, selectedProductType, searchMlfb))
            {
                var baseMlfb = IpcHelper.GetBaseMlfb(ipcModelGraph, selectedProductType);
                return new List<SearchResult> { new SearchResult(searchMlfb, baseMlfb) };
            }
            else
            {
                return Enumerable.Empty<SearchResult>();
            }
        }

        /// <summary>
        /// Public entry for configured searches; only the IPC configuration is consulted.
        /// </summary>
        public static IEnumerable<SearchResult> CompareWithConfiguredMlfbs(IXmlResourceService xmlResourceService, IProductService productService, String searchMlfb, String familyFilter, String deviceTypeFilter, Func<String, String> textLookup)
        {
            return CompareWithConfiguredIpcMlfb(xmlResourceService, productService, searchMlfb, familyFilter, deviceTypeFilter, textLookup);
        }
        
            /// <summary>
            /// Candidates come from the filter settings, with editions honoured unless
            /// ignoresEdition is set. They are matched against searchText and then reduced to
            /// articles with a device type. A cancelled token ends the text matching early with the
            /// matches found so far.
            /// </summary>
            internal static IEnumerable<SearchResult> CompareWithStaticMlfbs(IProductService productService, String searchText, String familyFilter, String deviceTypeFilter, Func<String, String> textLookup, bool ignoresEdition, CancellationToken? token)
        {
            var mlfbsValidInContext = FilterMlfbsBySearchTerm(GetMlfbsForFilterSettings(productService, familyFilter, deviceTypeFilter, ignoresEdition), searchText, textLookup, token);

            return ArticlesWithDeviceType(productService, mlfbsValidInContext);
        }

        /// <summary>
        /// Both passes read the same Ipc graph file; typeId and productLevel select what is
        /// deserialized from it. Returns null when no path is configured for Ipc.
        /// </summary>
        private static IProductDefinitionGraph DeserializeIpcDeliveryGraph(IXmlResourceService xmlResourceService, IProductService productService, ProductLevels productLevel, String typeId)
        {
            var xmlPath = xmlResourceService.GetPathOfProductDefinitionGraph("Ipc");
            if (String.IsNullOrEmpty(xmlPath))
                return null;

            var graph = new DeliveryXmlSerializer().Deserialize(xmlPath, typeId, productLevel);
            // Defaults are set before the conditioned actions are processed, and both act on the
            // same graph instance that is returned.
            ProcessorValueHelper.SetDefaultValues(graph, MappingMode.GeneratorGraph | MappingMode.MlfbConfig); // For IPC all values has been necessary!
            ILogger logger = ServiceLocator.Current.GetInstance<ILogger>();
            new ConditionedActionProcessor(graph, logger, productService).Process(null);

            return graph;
        }

        /// <summary>
        /// Empty search text returns every candidate, lazily and without any cancellation check.
        /// Otherwise the list is built eagerly: an article matches when its number, stripped of
        /// spaces and dashes and lowercased, contains the stripped lowercase search text, or when
        /// its looked-up text contains the lowercase search text as typed. Example: the search "ab
        /// 12-3" becomes "ab123" and matches article "AB12-34", which normalizes to "ab1234".
        /// </summary>
        private static IEnumerable<SearchResult> FilterMlfbsBySearchTerm(IEnumerable<string> mlfbsValidInContext, string searchText, Func<string, string> textLookup, CancellationToken? token)
        {
            if (String.IsNullOrEmpty(searchText))
            {
                return mlfbsValidInContext.Select(mlfb => new SearchResult(mlfb, null));
            }

            var searchTermLowerCase = searchText.ToLower();
            var normalizedSearchText = NormalizeMlfb(searchTermLowerCase);
            var filteredMlfbs = new List<SearchResult>();
            foreach (var mlfb in mlfbsValidInContext)
            {
                // Cancellation only stops the loop; the matches collected so far are returned and
                // no exception is thrown.
                if (token != null && token.Value.IsCancellationRequested)
                    break;

                // When the search text is only spaces and dashes, its normalized form is empty and
                // matching falls through to the looked-up text.
                if (String.IsNullOrEmpty(normalizedSearchText) == false && NormalizeMlfb(mlfb).ToLower().Contains(normalizedSearchText))
                {
                    filteredMlfbs.Add(new SearchResult(mlfb, null));
                }
                else if (textLookup(mlfb).ToLower().Contains(searchTermLowerCase))
                {
                    filteredMlfbs.Add(new SearchResult(mlfb, null));
                }
            }
            return filteredMlfbs;
        }

        /// <summary>
        /// Skips device types whose HideInProductSearch property is true, with a missing value
        /// counting as false. It then collects each remaining type's articles and applies the
        /// article filter. An article under several visible device types is yielded once per type.
        /// </summary>
        private static IEnumerable<String> GetAllMlfbsForDeviceFamily(IProductService productService, String familyFilter, EditionsFilterMode editionFilter)
        {
            return productService
                .GetDeviceTypes(new DeviceFamily(familyFilter), editionFilter)
                .Where(dt => !productService.GetPropertyValueById(dt.Name, "HideInProductSearch", false).AsBool())
                .SelectMany(dt => productService.GetArticlesForDeviceType(dt.ProductType, false, editionFilter, false))
                .Where(mlfb => ArticleCanBeUsedInProductSearch(productService, mlfb));
        }

        /// <summary>
        /// The family filter plays no part here; the device type alone decides which articles are
        /// returned.
        /// </summary>
        private static IEnumerable<String> GetAllMlfbsForDeviceType(IProductService productService, String deviceTypeFilter, EditionsFilterMode editionFilter)
        {
            return productService
                .GetArticlesForDeviceType(deviceTypeFilter, false, editionFilter, false)
                .Where(mlfb => ArticleCanBeUsedInProductSearch(productService, mlfb));
        }

        /// <summary>
        /// Used when neither filter is set: every article of the chosen editions, minus pseudo and
        /// hidden ones.
        /// </summary>
        private static IEnumerable<String> GetMlfbsForAllDeviceFamilies(IProductService productService, EditionsFilterMode editionFilter)
        {
            return productService
                .GetAllMlfb(editionFilter)                
                .Where(mlfb => ArticleCanBeUsedInProductSearch(productService, mlfb));
        }

        private static IEnumerable<String> GetMlfbsForFilterSettings(IProductService productService, String familyFilter, String deviceTypeFilter, bool ignoresEdition)
        {
            // When ignoresEdition is true, no edition filtering is applied; when it is false,
            // results are restricted to the actual edition.
            EditionsFilterMode editionFilter = ignoresEdition ? EditionsFilterMode.None : EditionsFilterMode.ActualEdition;

            Boolean deviceFamilyFilterIsSet = !String.IsNullOrEmpty(familyFilter);
            Boolean deviceTypeFilterIsSet = !String.IsNullOrEmpty(deviceTypeFilter);
            // Decision order: no filters gives all articles and a family filter alone gives that
            // family. A device type filter wins whenever it is set, even together with a family
            // filter.
            if (!deviceFamilyFilterIsSet && !deviceTypeFilterIsSet)
                return GetMlfbsForAllDeviceFamilies(productService, editionFilter);
            if (deviceFamilyFilterIsSet && !deviceTypeFilterIsSet)
                return GetAllMlfbsForDeviceFamily(productService, familyFilter, editionFilter);
            return GetAllMlfbsForDeviceType(productService, deviceTypeFilter, editionFilter);
        }

        /// <summary>
        /// Null or empty input yields an empty string. Case is kept, so callers lowercase the
        /// result themselves; for example, "ab 12-3" becomes "ab123".
        /// </summary>
        internal static string NormalizeMlfb(string originalMlfb)
        {
            if (String.IsNullOrEmpty(originalMlfb))
            {
                return String.Empty;
            }
            return StringWithWhiteSpaceDashStripped(originalMlfb);
        }

        private static string StringWithWhiteSpaceDashStripped(string originalMlfb)
        {
            return originalMlfb.Replace(" ", String.Empty).Replace("-", String.Empty);
        }

        /// <summary>
        /// Keeps only ASCII letters and digits by joining all regex matches, so "ab 12-3.x" becomes
        /// "ab123x".
        /// </summary>
        private static string StringWithValidMlfbCharacters(string originalMlfb)
        {
            const string mlfbCharacters = @"(?:\d|[a-zA-Z])+";
            var expression = new Regex(mlfbCharacters);
            var matches = expression.Matches(originalMlfb).OfType<Match>().Select(match => match.Value);
            return String.Join(String.Empty, matches);
        }

        /// <summary>
        /// Replaces characters not mapped in Excel.
        /// </summary>
        /// <param name="deviceTypeName">The device type name which has to be normalized.</param>
        /// <returns>The device type name with the given chars replaced, that should be replaced.</returns>
        public static string NormalizeDeviceTypeName(string deviceTypeName)
        {
            // Removes spaces, underscores, dashes, dots and commas and nothing else, keeping case;
            // for example, "A_b.1,2-3 x" becomes "Ab123x".
            return deviceTypeName.Replace(" ", "").Replace("_", "").Replace("-", "").Replace(".", "").Replace(",", "");
        }

        /// <summary>
        /// Normalizes an IPC MLFB.
        /// </summary>
        /// <param name="ipcMlfb">The IPC MLFB to normalize.</param>
        /// <returns>The given <paramref name="ipcMlfb"/> without the trailing dot and dash.</returns>
        public static string NormalizeIpcMlfb(string ipcMlfb)
        {
            // Only the end is trimmed, of any mix of dots and dashes: "AB12-.-" becomes "AB12",
            // while "AB-12" stays as it is.
            return ipcMlfb.TrimEnd('.', '-');
        }
    }
}
