using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Exceptions;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;
using Cyravex.Graph.Algorithms;
using Cyravex.Units;

namespace Cyravex.Business.SelectionTool.Helper
{
    /// <summary>
    /// Helper for order related data.
    /// </summary>
    public static class OrderHelper
    {
        /// <summary>
        /// Calculates the export quantity by given article quantity and product service.
        /// </summary>
        /// <param name="productService">The product service.</param>
        /// <param name="mlfb">The MLFB.</param>
        /// <param name="articleCount">The article count.</param>
        /// <returns>The calculated export quantity.</returns>
        public static int CalculateExportQuantity(IProductService productService, string mlfb, int articleCount)
        {
            // A zero count short-circuits before any product lookup, so an empty article never
            // needs a unit, minimum or pack size.
            if (articleCount == 0)
            {
                return 0;
            }

            // Falls back to 1 when there is no product service or MLFB, so the rounding below
            // stays defined in those cases.
            int minProposedOrderQuantity = GetMinProposedOrderQuantityValue(productService, mlfb);
            string orderQuantityUnit = GetOrderQuantityUnit(productService, mlfb);

            // Articles measured in "M" are not rounded to a multiple; they are only raised to the
            // minimum, e.g. 7 with minimum 5 gives 7, and 3 with minimum 5 gives 5.
            if (orderQuantityUnit == "M")
            {
                return Math.Max(articleCount, minProposedOrderQuantity);
            }

            // For "PK" the result is a number of packages rather than pieces, e.g. 7 pieces with a
            // package unit of 3 gives 3 packages. The minimum quantity is not applied here.
            if (orderQuantityUnit == "PK")
            {
                int packageUnit = GetPackageUnit(productService, mlfb);
                return DivideAndRoundUp(articleCount, packageUnit);
            }

            // Every other unit, including the "ST" default, rounds up to a whole multiple of the
            // minimum, e.g. 7 with minimum 5 gives 10, and 10 stays 10.
            return RoundUpToMultipleOf(articleCount, minProposedOrderQuantity);
        }

        /// <summary>
        /// Calculates the pieces.
        /// </summary>
        /// <param name="productService">The product service.</param>
        /// <param name="mlfb">The mlfb.</param>
        /// <param name="exportQuantity">The export quantity.</param>
        /// <returns>
        /// If the order quantity unit is "M", "Unknown", or "SZ", it returns NULL. Else the export quantity multipled with the packing unit.
        /// </returns>
        public static int? CalculatePieces(IProductService productService, string mlfb, int exportQuantity)
        {
            string orderQuantityUnit = GetOrderQuantityUnit(productService, mlfb);

            // These units have no meaningful piece count, so callers get null instead of a number.
            if (orderQuantityUnit == "M" || orderQuantityUnit == "Unknown" || orderQuantityUnit == "SZ")
            {
                return null;
            }

            // This throws a BusinessModelException when the service or MLFB is missing. The
            // null-service tolerance of the minimum lookup does not carry over to pieces.
            int packageUnit = GetPackageUnit(productService, mlfb);
            return exportQuantity * packageUnit;
        }

        private static int DivideAndRoundUp(int dividend, int divisor)
        {
            // The cast to double keeps the fraction so Ceiling can round it up, e.g. 7 / 3.0 =
            // 2.33 becomes 3. Integer division would truncate that to 2.
            return (int)Math.Ceiling(dividend / (double)divisor);
        }

        private static int GetArticlePackCount(IProductService productService, string mlfb, IEnumerable<Article> articles, int orderDeltaCount)
        {
            // An article group without an MLFB contributes no packs, and the check runs before
            // GetPackageUnit, which would throw on it.
            if (string.IsNullOrEmpty(mlfb))
            {
                return 0;
            }

            int packageUnit = GetPackageUnit(productService, mlfb);
            // Order corrections are added to the proposed quantities before rounding, so a
            // negative delta can lower the total.
            int sum = articles.Sum(article => article.ProposedOrderQuantity) + orderDeltaCount;
            int minValue = GetMinProposedOrderQuantityValue(productService, mlfb);

            // A sum below the minimum is raised to the minimum. The result is then
            // converted to packs, e.g. sum 10 with unit 4 gives 3 packs.
            return (int)Math.Ceiling((sum < minValue ? minValue : sum) / (double)packageUnit); 
        }

        /// <summary>
        /// Getter for the min proposed order quantity value value.
        /// </summary>
        /// <param name="productService">The product service.</param>
        /// <param name="mlfb">The MLFB.</param>
        /// <returns>The min proposed order quantity value.</returns>
        public static int GetMinProposedOrderQuantityValue(IProductService productService, string mlfb)
        {
            // Returning 1 keeps the rounding in CalculateExportQuantity neutral when no minimum is
            // known.
            if (productService == null)
            {
                // test runs without service => set value to 1
                return 1;
            }
            if (string.IsNullOrEmpty(mlfb))
            {
                // some devices did not contain an mlfb
                return 1;
            }
            ValueWithUnit minQty = productService.GetArticlePropertyValue(mlfb, "MinProposedOrderQuantity");
            // A missing property also counts as 1, so the value used for rounding is 1 unless the
            // product defines one.
            return minQty.IsNull ? 1 : minQty.AsInt(); // if not set use default =1
        }

        /// <summary>
        /// Gets the order deltas of an cabinet or intermediate node.
        /// </summary>
        /// <param name="graph">The hard ware configuration solution graph.</param>
        /// <param name="articles">The configurator articles.</param>
        /// <param name="resultWithoutNonOrderDeltaRelation">if set to <c>true</c> [result without non order delta relation].</param>
        /// <returns>The node connected order delta summary for each article.</returns>
        public static Dictionary<Article, OrderDelta> GetOrderDeltas(ISolutionGraph graph, IEnumerable<Article> articles, bool resultWithoutNonOrderDeltaRelation = true)
        {
            // Both guard clauses return a new empty dictionary rather than null, so callers can
            // enumerate the result without checking.
            if (graph == null)
            {
                return new Dictionary<Article, OrderDelta>();
            }

            if (articles == null || !articles.Any())
            {
                return new Dictionary<Article, OrderDelta>();
            }

            var orderDeltas = new Dictionary<Article, OrderDelta>();
            foreach (Article article in articles)
            {
                OrderDelta orderDelta;
                // The article's container is tried first. The enclosing Device is only consulted
                // when there is no container.
                ArticleContainer articleContainer = ArticleHelper.GetArticleContainer(graph, article);
                if (null != articleContainer)
                {
                    IEnumerable<OrderDelta> rackOrderDeltas = graph.GetOrderDeltas(articleContainer);
                    orderDelta = GetSuitableOrderDelta(article, rackOrderDeltas);
                }
                else
                {
                    var cabinet = graph.GetParent<Device>(article);
                    // An article with neither a container nor a parent device is left out of the
                    // result completely, even when null entries are requested.
                    if (null == cabinet)
                    {
                        continue;
                    }

                    IEnumerable<OrderDelta> cabinetOrderDeltas = graph.GetOrderDeltas(cabinet);
                    orderDelta = GetSuitableOrderDelta(article, cabinetOrderDeltas);
                }

                // When the flag is false, every reachable article gets an entry and its value may
                // be null. Add throws if articles contains the same article twice.
                if (!resultWithoutNonOrderDeltaRelation || null != orderDelta)
                {
                    orderDeltas.Add(article, orderDelta);
                }
            }

            return orderDeltas;
        }

        /// <summary>
        /// Gets order quantity unit.
        /// </summary>
        /// <param name="productService">The product service.</param>
        /// <param name="mlfb">The MLFB.</param>
        /// <returns>The order quantity unit.</returns>
        public static string GetOrderQuantityUnit (IProductService productService, string mlfb)
        {
            // No null check is made on productService here, unlike the minimum lookup.
            ValueWithUnit priceQuantityUnit = productService.GetArticlePropertyValue(mlfb, "PriceQuantityUnit");
            // "ST" is the default unit, and it makes CalculateExportQuantity round to a multiple
            // of the minimum.
            return priceQuantityUnit.IsNull ? "ST" : priceQuantityUnit.AsString();
        }

        /// <summary>
        /// Getter for the orderable articles. Orderable articles will not be OrderDelta and are <see cref="Article.IsOrder"/>.
        /// </summary>
        /// <typeparam name="T">The article type.</typeparam>
        /// <param name="graph">The hard ware configuration graph.</param>
        /// <param name="parent">The parent node.</param>
        /// <returns>All orderable articles.</returns>
        public static IEnumerable<Article> GetOrderableArticles<T>(ISolutionGraph graph, Identifiable parent) where T : Article
        {
            if (graph == null)
            {
                throw new ArgumentNullException("graph");
            }
            if (null == parent)
            {
                throw new ArgumentNullException("parent");
            }

            // The breadth-first walk does not follow edges leaving a NetworkInterface, so articles
            // reachable only over the network are not counted under this parent.
            return Search<IGraph, INode, IEdge>.BreathFirst.OutgoingNodes(graph, parent, edge => !(edge.Source is NetworkInterface)).OfType<T>().Where(article => article.Type != "OrderDelta" && article.IsOrder).ToList();
        }

        /// <summary>
        /// Retrurn the package unit by given MLFB.
        /// </summary>
        /// <param name="productService">The product service.</param>
        /// <param name="mlfb">The MLFB.</param>
        /// <returns>Package unit as integer, in case of error a exception will be thrown.</returns>
        public static int GetPackageUnit(IProductService productService, string mlfb)
        {
            if (productService == null)
            {
                throw new BusinessModelException("product service not set.");
            }

            if (string.IsNullOrEmpty(mlfb))
            {
                throw new BusinessModelException("mlfb not set.");
            }

            // A missing property means a package unit of 1, which leaves counts unchanged when
            // dividing or multiplying.
            ValueWithUnit packageUnit = productService.GetArticlePropertyValue(mlfb, "PackagingUnit");
            return packageUnit.IsNull ? 1 : packageUnit.AsInt();
        }

        /// <summary>
        /// Getter for the suitable order delta for given article.
        /// </summary>
        /// <param name="article">The article.</param>
        /// <param name="orderDeltas">The order deltas.</param>
        /// <returns>The suitable order delta, could be NULL.</returns>
        public static OrderDelta GetSuitableOrderDelta(IArticle article, IEnumerable<OrderDelta> orderDeltas)
        {
            if (null == article)
            {
                return null;
            }
            // The sequence is materialised once so it is not enumerated twice. A null orderDeltas
            // still fails at ToList.
            List<OrderDelta> deltas = orderDeltas as List<OrderDelta> ?? orderDeltas.ToList();

            // When several deltas share the article's MLFB, the first one in enumeration order
            // wins.
            return !deltas.Any() ? null : deltas.FirstOrDefault(orderDelta => orderDelta.Mlfb == article.Mlfb);
        }

        /// <summary>
        /// Getter for the configuration solution articles.
        /// </summary>
        /// <param name="productService">The product service.</param>
        /// <param name="graph">The hard ware configuration graph.</param>
        /// <returns>Dictionary with MLFB as key and pack count as value.</returns>
        public static Dictionary<string, int> GetSummerizedArticles(IProductService productService, ISolutionGraph graph)
        {
            // OrderDelta nodes are articles themselves, so they are filtered out here to keep them
            // from being counted as ordered parts.
            IEnumerable<Article> articles = graph.GetIdentifiables<Article>().Where(article => !(article is OrderDelta)); // ignore OrderDeltas

            var result = new Dictionary<string, int>();
            // Articles without an MLFB form a group of their own. That group gets a count of 0
            // from GetArticlePackCount.
            foreach (var tempArticles in articles.GroupBy(article => article.Mlfb ?? string.Empty)) // by mlfb
            {
                // select order delta for each article (if their are several deltas the first of current graph will be used)
                OrderDelta[] orderDeltas = GetOrderDeltas(graph, tempArticles.ToList()).Select(item => item.Value).Distinct().ToArray();
                // Distinct keeps a delta shared by several articles of the same MLFB from being
                // added more than once.
                int orderDeltaCount = SumOrderDelta(orderDeltas);
                int count = GetArticlePackCount(productService, tempArticles.Key, tempArticles.ToList(), orderDeltaCount);
                result.Add(tempArticles.Key, count);
            }
            return result;
        }

        /// <summary>
        /// Determines whether the product with the given MLFB is a external (foreign product) product.
        /// </summary>
        /// <param name="productService">The product service.</param>
        /// <param name="mlfb">The MLFB.</param>
        /// <returns>true, if it is a foreign product.</returns>
        public static bool IsForeignProduct(IProductService productService, string mlfb)
        {
            if (productService == null)
            {
                return false;
            }
            // With a service present, a missing MLFB counts as a foreign product. With no service,
            // nothing does.
            return string.IsNullOrEmpty(mlfb) || productService.IsMemberOfArticleGroup(mlfb, "ForeignProduct");
        }

        /// <summary>
        /// Round value up as given multiplier.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="multiplier">The multiplier.</param>
        /// <returns>The value divided by multiplier. If modulo operation is not equal zero wie increment the result else the result will be returned.</returns>
        private static int RoundUpToMultipleOf(int value, int multiplier)
        {
            // For example, value 7 and multiplier 5 give ceiling(1.4) = 2, and 2 * 5 = 10.
            return DivideAndRoundUp(value, multiplier) * multiplier;
        }

        /// <summary>
        /// Returns the sum of ordered and not ordered quantity.
        /// </summary>
        /// <param name="orderDeltas">The order deltas.</param>
        /// <returns>The sum of both quantities or zero if not defined.</returns>
        public static int SumOrderDelta(params OrderDelta[] orderDeltas)
        {
            if (orderDeltas == null || !orderDeltas.Any())
            {
                return 0;
            }
            // Both the manually set Number and the automatic NumberAuto count toward the
            // correction.
            return orderDeltas.Sum(orderDelta => orderDelta.Number + orderDelta.NumberAuto);
        }
    }
}
