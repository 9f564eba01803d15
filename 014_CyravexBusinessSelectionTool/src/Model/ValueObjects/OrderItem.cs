/*
 * Represents one order line built from a list of articles, optional commercial data and an order
 * delta. Quantities are derived: AllArticleCount adds the delta to the article quantities unless
 * an explicit count was set, and ExportQuantity, pieces and prices follow from it.
 * Product-specific rules go through OrderHelper with an IProductService resolved on first use.
 * PriceChanged fires when CommercialData is assigned, and OrderDeltaChanged fires on request.
 * Dispose drops the PriceChanged handlers and several references.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ServiceLocation;

namespace Cyravex.Business.SelectionTool.Model.ValueObjects
{
    [System.Diagnostics.DebuggerDisplay("Article.Mlfb={ArticleMlfb}, ArticleCount={ArticleCount}, OrderDelta.Number={OrderDelta.Number}")]
    public class OrderItem : IDisposable
    {
        #region Fields

        private int? _internalAllArticleCount;
        private IProductService _productService;
        private CommercialData _commercialData;

        #endregion

        #region Properties

        /// <summary>
        /// An explicit count, once set, takes priority. Without one, the count is OrderDelta.Number
        /// + NumberAuto + ArticleOrderQuantity: 2 + 1 + 5 gives 8, and without a delta the result
        /// is just 5. The setter takes an int, so a set count cannot be cleared back to null.
        /// </summary>
        public int AllArticleCount
        {
            get
            {
                if (_internalAllArticleCount.HasValue)
                {
                    return _internalAllArticleCount.Value;
                }

                if (null != OrderDelta)
                {
                    return OrderDelta.Number + OrderDelta.NumberAuto + ArticleOrderQuantity;
                }

                return ArticleOrderQuantity;
            }
            set { _internalAllArticleCount = value; }
        }

        public ArticleContainer ArticleContainer { get; set; }

        public Tuple<int, int, int, int> OptimizedDatas { get; set; }

        /// <summary>
        /// Gives 0 when Articles is null or empty. It computes the same sum as
        /// ArticleOrderQuantity.
        /// </summary>
        public int ArticleCount => HasNoArticles() ? 0 : Articles.Sum(a => a.ProposedOrderQuantity);

		private bool HasNoArticles()
		{
			return Articles == null || Articles.Count == 0;
		}

		/// <summary>
		/// The first article's Mlfb stands for the whole line. It is null when there are no
		/// articles, and that null is what reaches the OrderHelper calls.
		/// </summary>
		public string ArticleMlfb => HasNoArticles() ? null : Articles[0].Mlfb;

        public int ArticleOrderQuantity => HasNoArticles() ? 0 : Articles.Sum(article => article.ProposedOrderQuantity);

        public IList<Article> Articles { get; set; }

        public string Currency => CommercialData != null ? CommercialData.Currency : string.Empty;

        public Device Device { get; set; }

        public CommercialData CommercialData
        {
            get { return _commercialData; }
            set
            {
                // PriceChanged is raised on every assignment, including null.
                _commercialData = value;
                PriceChanged?.Invoke();
            }
        }

        /// <summary>
        /// An optimized line exports AllArticleCount unchanged; otherwise
        /// OrderHelper.CalculateExportQuantity derives the value from the product service, the Mlfb
        /// and that count.
        /// </summary>
        public int ExportQuantity => IsOptimized ? AllArticleCount : OrderHelper.CalculateExportQuantity(ProductService, ArticleMlfb, AllArticleCount);

        public bool IsOptimized { get; set; }

        public bool IsForeignProduct => OrderHelper.IsForeignProduct(ProductService, ArticleMlfb);

        public int MinProposedOrderQuantity => OrderHelper.GetMinProposedOrderQuantityValue(ProductService, ArticleMlfb);

        public OrderDelta OrderDelta { get; set; }

        public int PackagingUnit => OrderHelper.GetPackageUnit(ProductService, ArticleMlfb);

        public int? Pieces => OrderHelper.CalculatePieces(ProductService, ArticleMlfb, ExportQuantity);

        /// <summary>
        /// Resolved from ServiceLocator on first access and cached in the field after that.
        /// </summary>
        public IProductService ProductService => _productService ?? (_productService = ServiceLocator.Current.GetInstance<IProductService>());

        public Project Project { get; set; }

        /// <summary>
        /// Without commercial data, both prices are 0. SumPrize prices ExportQuantity, not
        /// AllArticleCount.
        /// </summary>
        public double SinglePrice => CommercialData?.GetPrice(1) ?? 0;

        public double SumPrize => CommercialData?.GetPrice(ExportQuantity) ?? 0;

        /// <summary>
        /// Produces "Mlfb;rows" from the first article, with an empty second part when there are no
        /// articles.
        /// </summary>
        public string SummaryValue => string.Format("{0};{1}", ArticleMlfb, HasNoArticles() ? string.Empty : ArticleHelper.GetEcRowsAsRawText(Articles[0], ",", true, ArticleProperties.Values.RowTypes.Undefine));

        #endregion

        #region Public Methods

        public void RaiseOrderDeltaChanged()
        {
            OrderDeltaChanged?.Invoke();
        }

        public event Action OrderDeltaChanged;
        public event PriceChangedEventHandler PriceChanged;

        #endregion

        public delegate void PriceChangedEventHandler();

        /// <summary>
        /// After Dispose, ArticleCount is 0 and ArticleMlfb is null, because Articles is cleared.
        /// CommercialData and OrderDeltaChanged are not cleared.
        /// </summary>
        public void Dispose()
        {
            PriceChanged = null;
            Articles = null;
            ArticleContainer = null;
            Device = null;
            Project = null;
            OrderDelta = null;
        }
    }
}
