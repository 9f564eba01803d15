using System;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ViewModels.Details;
using Cyravex.Base.SelectionTool.Globalization;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ServiceLocation;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Recommendation.ViewModels
{
    /// <summary>
    /// ViewModel for a single recommendation item.
    /// </summary>
    public class RecommendationItemViewModel : ArticleViewModel
    {
        #region Fields

        private ICommercialService _commercialService;

        #endregion Fields

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="RecommendationItemViewModel" /> class.
        /// </summary>
        /// <param name="catalogItem">The catalog item.</param>
        /// <param name="metaInfos">The catalog meta infos.</param>
        public RecommendationItemViewModel(CatalogItem catalogItem, CatalogMetaInfos metaInfos, int index)
            : base(catalogItem, metaInfos)
        {
            // Index is set before Init so it is ready even when Init returns early.
            Index = index;
            CreateService();

            Init();
        }

        #endregion Construction

        #region Properties

        /// <summary>
        /// Gets or sets the displayed price.
        /// </summary>
        /// <value>
        /// The price with currency and formatting.
        /// </value>
        public string DisplayedPrice { get; set; }

        /// <summary>
        /// Gets or sets the index.
        /// </summary>
        /// <value>
        /// The index.
        /// </value>
        public int Index { get; set; }

        #endregion Properties

        private void CreateService()
        {
            // The service is resolved before Init, which uses it without a null check.
            _commercialService = ServiceLocator.Current.GetInstance<ICommercialService>();
        }

        private void Init()
        {
            // The price stays null unless there is a catalog item, the user is a member and
            // commercial data exists.
            if (null == CatalogItem)
                return;

            if (!_commercialService.IsMember())
                return;

            var commercialData = _commercialService.GetCommercialData(CatalogItem.Mlfb, null);
            if (commercialData == null)
                return;

            // Only members see a price; for other users DisplayedPrice stays null.
            DisplayedPrice = CurrencyHelper.GetDisplayedPrize(commercialData.Currency, commercialData.Price, false, false);
        }
    }
}
