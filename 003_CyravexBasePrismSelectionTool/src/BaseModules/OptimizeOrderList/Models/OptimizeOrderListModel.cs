/*
 * Holds the data behind the order list optimization: the original order items, their working
 * copies and the services used to rebuild them. Callers first copy the original items into
 * OptimizedOrderItems, then apply the chosen article replacements to those copies, and then look
 * up commercial data for the result. The working list is created on first access and may be
 * replaced by a new list while the changes are applied, so callers should read it through the
 * property rather than keep a reference to it.
 */
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.BaseModules.OptimizeOrderList.ViewModels;
using Cyravex.Base.SelectionTool.Settings;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.SelectionTool.Services;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.OptimizeOrderList.Models
{
    internal class OptimizeOrderListModel
    {
        private readonly IEnumerable<OrderItem> _orderItems;
        private readonly IAppSettings _appSettings;
        /// <summary>
        /// Null until first read through OptimizedOrderItems; ChangeOrderItems swaps in a new list
        /// for each optimization it applies.
        /// </summary>
        private IList<OrderItem> _optimizedOrderItems;

        public OptimizeOrderListModel(ICommercialService commercialService, ILocaleAppComponent localeAppComponent, IProductService productService,
            ISolutionGraph solutionGraph, IEnumerable<OrderItem> orderItems, IAppSettings appSettings)
        {
            CommercialService = commercialService;
            LocaleAppComponent = localeAppComponent;
            ProductService = productService;
            SolutionGraph = solutionGraph;
            _orderItems = orderItems;
            _appSettings = appSettings;
        }

        public ICommercialService CommercialService { get; }
        public ILocaleAppComponent LocaleAppComponent { get; }

        public IList<OrderItem> OptimizedOrderItems
        {
            get { return _optimizedOrderItems ?? (_optimizedOrderItems = new List<OrderItem>()); }
        }

        public IProductService ProductService { get; }
        public ISolutionGraph SolutionGraph { get; }

        public void ChangeOrderItems(IEnumerable<OptimizeOrderListItemViewModel> selectedOptimizations)
        {
            // The grouping setting picks which helper rewrites the items; any value other than
            // exactly "SummarizedGrouping" uses the plain variant.
            bool isSummarizedGrouping = _appSettings.OrderListGrouping == "SummarizedGrouping";

            foreach (OptimizeOrderListItemViewModel optimizationVm in selectedOptimizations)
            {
                var optimePackagingUnit = OptimizeOrderListHelper.GetArticlePreferredPackagingUnit(ProductService, optimizationVm.OptimizationMlfb);
                // A null packaging unit means no preferred unit was found, so that optimization is
                // skipped and the items stay as they are.
                if (optimePackagingUnit == null)
                    continue;

                // Each pass feeds the previous result back in, so with two selected optimizations
                // the second works on the list already changed by the first.
                _optimizedOrderItems = isSummarizedGrouping
                    ? OptimizeOrderListHelper.ChangeOrderItemsWithPreferredPackagingUnitSummarized(OptimizedOrderItems, optimizationVm.OriginalMlfb, optimizationVm.OptimizationMlfb, (int)optimePackagingUnit).ToList()
                    : OptimizeOrderListHelper.ChangeOrderItemsWithPreferredPackagingUnit(OptimizedOrderItems, optimizationVm.OriginalMlfb, optimizationVm.OptimizationMlfb, (int)optimePackagingUnit).ToList();
            }
        }

        /// <summary>
        /// Appends one copy per original item to OptimizedOrderItems without clearing it first, so
        /// a second call before clearing gives each item twice.
        /// </summary>
        public void CloneOrderItems()
        {
            foreach (OrderItem orderItem in _orderItems)
            {
                // Device, Project and ArticleContainer are assigned as they are, while OrderDelta
                // (when present) and every Article are cloned; commercial data is fetched anew
                // from the article number.
                var optimizedOrderItem = new OrderItem
                {
                    Device = orderItem.Device,
                    Project = orderItem.Project,
                    ArticleContainer = orderItem.ArticleContainer,
                    CommercialData = GetArticleCommercialData(orderItem.ArticleMlfb),
                    OrderDelta = (OrderDelta)orderItem.OrderDelta?.Clone(),
                    Articles = new List<Article>()
                };

                foreach (Article article in orderItem.Articles)
                {
                    optimizedOrderItem.Articles.Add((Article)article.Clone());
                }

                OptimizedOrderItems.Add(optimizedOrderItem);
            }
        }

        private CommercialData GetArticleCommercialData(string mlfb)
        {
            return CommercialService.GetCommercialData(new Article(mlfb), null);
        }

        /// <summary>
        /// Runs after the changes because a replacement can alter an item's ArticleMlfb, and the
        /// commercial data must match the article now in the item.
        /// </summary>
        public void SetOptimizeOrderItemsCommercialDatas()
        {
            foreach (OrderItem orderItem in OptimizedOrderItems)
            {
                orderItem.CommercialData = GetArticleCommercialData(orderItem.ArticleMlfb);
            }
        }
    }
}
