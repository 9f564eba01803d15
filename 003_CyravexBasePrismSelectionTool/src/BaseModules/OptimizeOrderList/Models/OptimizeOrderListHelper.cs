using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Units;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.OptimizeOrderList.Models
{
    /// <summary>
    /// Finds the ordered articles that are also sold in a preferred packaging unit (e.g. a pack of ten) and swaps
    /// full packs of single pieces in the order items for the pack article.
    /// </summary>
    public static class OptimizeOrderListHelper
    {
        /// <summary>
        /// Value of <see cref="GetArticlePreferredPackagingUnit"/> for an article without a preferred packaging unit.
        /// </summary>
        private const int NoPreferredPackagingUnit = -1;

        /// <summary>
        /// True when the solution holds at least one article that can be swapped for its pack article.
        /// </summary>
        public static bool CanOptimizeOrderlist(ISolutionGraph solutionGraph, IProductService productService)
        {
            return GetArticlesForOptimizeOrderQuantity(solutionGraph, productService).Any();
        }

        /// <summary>
        /// Swaps, item by item, the full packs of <paramref name="originalMlfb"/> for <paramref name="optimizeMlfb"/>;
        /// the pieces that fill no pack stay with the item. An item of 23 pieces and a unit of 10 gives 2 packs and
        /// keeps 3 pieces.
        /// </summary>
        public static IEnumerable<OrderItem> ChangeOrderItemsWithPreferredPackagingUnit(IList<OrderItem> orderItems, string originalMlfb, string optimizeMlfb, int packagingUnit)
        {
            var changedOrderItems = new List<OrderItem>();
            foreach (OrderItem orderItem in orderItems)
            {
                int packs = orderItem.ArticleMlfb == originalMlfb ? orderItem.AllArticleCount / packagingUnit : 0;
                if (packs == 0)
                {
                    changedOrderItems.Add(orderItem);
                    continue;
                }

                int packedPieces = packs * packagingUnit;
                ReduceArticleCount(orderItem, packedPieces);
                if (orderItem.AllArticleCount > 0)
                {
                    changedOrderItems.Add(orderItem);
                }

                changedOrderItems.Add(CreatePackOrderItem(orderItem, optimizeMlfb, packs, packedPieces));
            }

            return changedOrderItems;
        }

        /// <summary>
        /// Swaps the full packs of all pieces of <paramref name="originalMlfb"/> together, as the summarized order
        /// list shows them in one row: items of 7 and 5 pieces and a unit of 10 give 1 pack and keep 2 pieces.
        /// The packed pieces are taken from the items in their order.
        /// </summary>
        public static IEnumerable<OrderItem> ChangeOrderItemsWithPreferredPackagingUnitSummarized(IList<OrderItem> orderItems, string originalMlfb, string optimizeMlfb, int packagingUnit)
        {
            List<OrderItem> originalOrderItems = orderItems.Where(orderItem => orderItem.ArticleMlfb == originalMlfb).ToList();
            int packs = originalOrderItems.Sum(orderItem => orderItem.AllArticleCount) / packagingUnit;
            if (packs == 0)
            {
                return orderItems;
            }

            int packedPieces = packs * packagingUnit;
            int piecesToPack = packedPieces;
            var changedOrderItems = new List<OrderItem>();
            foreach (OrderItem orderItem in orderItems)
            {
                if (orderItem.ArticleMlfb == originalMlfb)
                {
                    int pieces = Math.Min(orderItem.AllArticleCount, piecesToPack);
                    ReduceArticleCount(orderItem, pieces);
                    piecesToPack -= pieces;
                    if (orderItem.AllArticleCount <= 0)
                    {
                        continue;
                    }
                }

                changedOrderItems.Add(orderItem);
            }

            changedOrderItems.Add(CreatePackOrderItem(originalOrderItems[0], optimizeMlfb, packs, packedPieces));
            return changedOrderItems;
        }

        /// <summary>
        /// The preferred packaging unit of the article, -1 when it names none.
        /// </summary>
        public static int? GetArticlePreferredPackagingUnit(IProductService productService, string mlfb)
        {
            if (string.IsNullOrEmpty(mlfb))
            {
                return NoPreferredPackagingUnit;
            }

            ValueWithUnit preferredPackagingUnit = productService.GetArticlePropertyValue(mlfb, ArticleProperties.Keys.PreferredPackagingUnit);
            return preferredPackagingUnit.IsNull ? NoPreferredPackagingUnit : preferredPackagingUnit.AsInt();
        }

        /// <summary>
        /// The ordered articles of the solution whose pack article has a preferred packaging unit.
        /// </summary>
        public static IEnumerable<Article> GetArticlesForOptimizeOrderQuantity(ISolutionGraph solutionGraph, IProductService productService)
        {
            return solutionGraph.GetIdentifiables<Article>()
                .Where(article => !(article is OrderDelta) && article.IsOrder)
                .Where(article => GetArticlePreferredPackagingUnit(productService, GetOptimizeMlfb(article.Mlfb)) != NoPreferredPackagingUnit);
        }

        /// <summary>
        /// The pack article of a single-piece article (<see cref="Mlfbs.MlfbMappingOptimizedOrderQuantityEt200Sp"/>),
        /// null when it has none.
        /// </summary>
        public static string GetOptimizeMlfb(string originalMlfb)
        {
            return Mlfbs.MlfbMappingOptimizedOrderQuantityEt200Sp.FirstOrDefault(mapping => mapping.Key == originalMlfb).Value;
        }

        /// <summary>
        /// The order item of the packs: its quantities are fixed, the configured and counted pieces, the packs
        /// to export and the pieces they hold.
        /// </summary>
        private static OrderItem CreatePackOrderItem(OrderItem originalOrderItem, string optimizeMlfb, int packs, int packedPieces)
        {
            Article packArticle = SolutionFactory.CreateArticle(optimizeMlfb);
            packArticle.IsOrder = true;
            packArticle.ProposedOrderQuantity = packs;

            return new OrderItem
            {
                Device = originalOrderItem.Device,
                Project = originalOrderItem.Project,
                ArticleContainer = originalOrderItem.ArticleContainer,
                Articles = new List<Article> { packArticle },
                AllArticleCount = packs,
                IsOptimized = true,
                OptimizedDatas = Tuple.Create(packedPieces, packedPieces, packs, packedPieces)
            };
        }

        /// <summary>
        /// Takes the pieces off the item through its order delta, as a correction of the count would.
        /// </summary>
        private static void ReduceArticleCount(OrderItem orderItem, int pieces)
        {
            if (orderItem.OrderDelta == null)
            {
                orderItem.OrderDelta = SolutionFactory.CreateOrderDelta(orderItem.ArticleMlfb);
            }

            orderItem.OrderDelta.Number -= pieces;
        }
    }
}
