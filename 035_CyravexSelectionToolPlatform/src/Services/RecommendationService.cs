using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.ValueObjects;
using Cyravex.Collections;
using Cyravex.SelectionTool.Platform.Data.XmlService;

namespace Cyravex.SelectionTool.Platform.Services
{
    /// <summary>
    /// Suggests catalog items from product families that the solution graph does not use yet.
    /// Targets are ranked by their counts and capped per source and per family.
    /// </summary>
    public class RecommendationService : IRecommendationService
    {
        /// <summary>
        /// Limits both the targets taken for one source identifiable and the targets kept for one
        /// target family.
        /// </summary>
        private const int MaxRecommendationCount = 3;

        /// <summary>
        ///   The lower limit of total volume of a recommendation in order to be delivered. 
        /// </summary>
        private const int MinTotalCount = 10;

        private readonly IProductService _productService;

        private readonly IRecommendationXmlService _recommendationXmlService;

        /// <summary>
        ///   Initializes a new instance of the <see cref="RecommendationService"/> class.
        /// </summary>
        /// <param name="productService">The product service.</param>
        /// <param name="recommendationXmlService">The recommendation XML service.</param>
        public RecommendationService(IProductService productService, IRecommendationXmlService recommendationXmlService)
        {
            _productService = productService;
            _recommendationXmlService = recommendationXmlService;
        }

        /// <summary>
        ///   Filters targets by total count (set as a constant in the class definition).
        /// </summary>
        /// <param name="recommendation">The recommendation.</param>
        /// <returns></returns>
        private static IEnumerable<RecommendationTarget> FilterTargetsByTotalCount(Recommendation recommendation)
        {
            // A target with a total count of exactly 10 is kept. One with 9 is dropped.
            return recommendation.Targets.Where(t => t.TotalCount >= MinTotalCount);
        }

        /// <summary>
        ///   Gets a catalogItem by a recommendation item.
        /// </summary>
        /// <param name="recommendationTarget">The recommendation target.</param>
        /// <returns>The corresponding catalog item. could be null, if not found.</returns>
        private CatalogItem GetCatalogItemByRecommendation(RecommendationTarget recommendationTarget)
        {
            // The lookup gets a family-level category built from the target family. The lookup may
            // return null; callers drop those results.
            var identifiableCategory =  new CatalogItem(recommendationTarget.TargetFamily, string.Empty, null, "DeviceFamily", null) { Source = "Family", Position = "1" };
            return _productService.TryFindCatalogItem(recommendationTarget.Target, recommendationTarget.TargetFamily, identifiableCategory);
        }

        /// <summary>
        ///   Gets the device or structure recommendations.
        /// </summary>
        /// <param name="identifiable">The device type or structure id.</param>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <returns></returns>
        private IEnumerable<RecommendationTarget> GetRecommendationTargets(string identifiable, ISolutionGraph solutionGraph)
        {
            // No input and an unknown source both give an empty sequence.
            if (string.IsNullOrEmpty(identifiable))
            {
                return Enumerable.Empty<RecommendationTarget>();
            }

            var recommendation = GetRecommendationBySource(identifiable);
            if (recommendation == null)
            {
                return Enumerable.Empty<RecommendationTarget>();
            }

            // Families already used by devices in the graph are excluded, so only new families are
            // suggested. A device without a family yields a null name, which matches only a target
            // whose family is also null.
            var devices = solutionGraph.GetIdentifiables<Device>();
            var deviceFamilies = devices.Select(device => _productService.GetDeviceFamily(device.DeviceTypeId)?.Name).Distinct();
            var filteredTargets = recommendation.Targets.Where(target => deviceFamilies.All(family => family != target.TargetFamily));
            // Ordering comes before the cap, so the best-ranked targets survive. For example, five
            // targets ranked 40, 30, 20, 12 and 10 keep 40, 30 and 20.
            return OrderRecommendationTargets(filteredTargets).ToList().Take(MaxRecommendationCount);
        }

        /// <summary>
        ///   Gets a recommendation by source.
        /// </summary>
        /// <param name="identifiable">The device model or structure identifiable.</param>
        /// <returns>A recommendation or null if nothing found.</returns>
        private Recommendation GetRecommendationBySource(string identifiable)
        {
            // The count filter rewrites Targets on every returned recommendation before the
            // matching one is picked.
            var recommendations = _recommendationXmlService.GetRecommendations().ToList();
            // Remove items, which have a total count below MinTotalCount
             recommendations.ForEach(rec => { rec.Targets = FilterTargetsByTotalCount(rec).ToList(); });
            // Source must equal the identifiable exactly. If several recommendations share a
            // Source, the first one wins.
            return recommendations.FirstOrDefault(recommendation => recommendation.Source == identifiable);
        }

        /// <summary>
        ///   Returns a list <see cref="CatalogItem"/> for specific identifiables.
        /// </summary>
        /// <param name="identifiable">The element guid or device id from parent article.</param>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <returns>
        ///   A list of <see cref="CatalogItem"/>s, otherwise null.
        /// </returns>
        public IEnumerable<CatalogItem> GetRecommendationForIdentifiable(string identifiable, ISolutionGraph solutionGraph)
        {
            if (string.IsNullOrEmpty(identifiable))
            {
                return null;
            }

            // Targets missing from the catalog are dropped. The result is lazy, so catalog lookups
            // run only when it is enumerated.
            var recommendationTargets = GetRecommendationTargets(identifiable, solutionGraph);
            var items = recommendationTargets.Select(GetCatalogItemByRecommendation).Where(target => null != target);
            return items;
        }

        /// <summary>
        ///   Returns a list <see cref="CatalogItem"/> for specific identifiables.
        /// </summary>
        /// <param name="identifiables">The identifiables.</param>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <returns>
        ///   A list of <see cref="CatalogItem"/>s, otherwise null.
        /// </returns>
        public IEnumerable<CatalogItem> GetRecommendationForIdentifiables(IEnumerable<string> identifiables, ISolutionGraph solutionGraph)
        {
            if (identifiables == null)
            {
                return null;
            }

            // Targets from all identifiables are merged and ranked again as a whole. The
            // per-family cap in the next step then keeps the best-ranked targets across all
            // sources.
            var recommendationTargets = OrderRecommendationTargets(identifiables.SelectMany(identifiable => GetRecommendationTargets(identifiable, solutionGraph))).ToList();
            // A target reached from several sources fills only one slot, and each family keeps at
            // most MaxRecommendationCount targets.
            recommendationTargets = ShrinkResultByTargetFamily(recommendationTargets);
            return recommendationTargets.Select(GetCatalogItemByRecommendation).Where(item => item != null);
        }

        /// <summary>
        ///   Gets the total count of all recommendations.
        /// </summary>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <returns></returns>
        public int GetRecommendationsCount(ISolutionGraph solutionGraph)
        {
            var devices = solutionGraph.GetIdentifiables<Device>().Select(device => device.DeviceTypeId);
            var articles = solutionGraph.GetIdentifiables<Article>().Select(article => article.Mlfb);
            // Device type ids and article Mlfb values both act as sources, each capped before the
            // family cap. The count is taken before catalog lookup, so it can exceed the number of
            // items returned when lookups fail.
            var recommendationTargets = devices.Concat(articles).SelectMany(deviceTypeId => GetRecommendationTargets(deviceTypeId, solutionGraph)).ToList();
            recommendationTargets = ShrinkResultByTargetFamily(recommendationTargets);
            return recommendationTargets.Count;
        }

        /// <summary>
        ///   Orders the recommendation targets descending by SiemensCount and then by descending WeightedCount.
        /// </summary>
        /// <param name="foundRecommendationTargets">The found recommendation targets.</param>
        /// <returns></returns>
        private IEnumerable<RecommendationTarget> OrderRecommendationTargets(IEnumerable<RecommendationTarget> foundRecommendationTargets)
        {
            if (foundRecommendationTargets == null)
            {
                return null;
            }

            // LINQ ordering is stable, so targets tied on both counts keep their input order.
            return foundRecommendationTargets.OrderByDescending(target => target.SiemensCount).ThenByDescending(target => target.WeightedCount);
        }

        /// <summary>
        ///   Shrink the result list to show a maximum of 3 targets by target family
        /// </summary>
        private List<RecommendationTarget> ShrinkResultByTargetFamily(List<RecommendationTarget> catalogItemsForRecommendations)
        {
            var returnList = new List<RecommendationTarget>();
            // GroupBy keeps groups in first-appearance order and keeps the element order inside
            // each group. Taking the first three of a ranked group therefore keeps its three best
            // targets.
            catalogItemsForRecommendations.ToList().DistinctBy(cifr => cifr.Target).ToList().GroupBy(cifr => cifr.TargetFamily).ForEach(group =>
            {
                if (group.ToList().Count > MaxRecommendationCount)
                {
                    returnList.AddRange(group.ToList().Take(MaxRecommendationCount));
                }
                else
                {
                    returnList.AddRange(group.ToList());
                }
            });
            return returnList;
        }
    }
}
