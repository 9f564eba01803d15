/*
 * Builds the popup's article list from the given articles, then asks the commercial service for
 * their commercial data and fills in each article's single price when the callback arrives. The
 * constructor resolves the services first, because both the article texts and the commercial
 * request depend on them. The Articles collection is created on first access and is shared by the
 * constructor and the callback. Prices appear only after OnCommercialCallback runs. Until then
 * each article shows its number and text only.
 */
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ViewModels.Popups.Details;
using Cyravex.Base.SelectionTool.Globalization;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections.Generic;
using Cyravex.ServiceLocation;
using Cyravex.Windows.Prism.Popup;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ViewModels.Popups
{
    /// <summary>
    /// Represents the view model of the assistant articles popup
    /// </summary>
    internal class AssistantArticlesPopupViewModel: BasePopupViewModel
    {
        #region Fields
        /// <summary>
        /// Stores the articles
        /// </summary>
        private ObservableCollection<ArticleViewModel> _articles;

        /// <summary>
        /// Stores the commercial service
        /// </summary>
        private ICommercialService _commercialService;

        /// <summary>
        /// Stores the locale app component
        /// </summary>
        private ILocaleAppComponent _localeAppComponent;

        /// <summary>
        /// Stores the product service
        /// </summary>
        private IProductService _productService;
        #endregion

        #region Constructors
        /// <summary>
        /// Creates a new instance of AssistantArticlesPopupViewModel
        /// </summary>
        public AssistantArticlesPopupViewModel(IEnumerable<IArticle> articles)
        {
            // Has to run first: the article text lookup below reads _productService and
            // _localeAppComponent, and the request after it uses _commercialService.
            DefineServices();
            // Each article becomes a view model holding its Mlfb and the article text for the
            // current culture.
            Articles.AddRange(articles.Select(
                article =>
                    new ArticleViewModel(
                        article.Mlfb,
                        _productService.GetArticleText(article.Mlfb, _localeAppComponent.CurrentCulture, null))));

            // Requests data for exactly the numbers now in Articles, so the callback can match
            // results back by article number.
            _commercialService.GetCommercialDatasAsync(
                Articles.Select(arictle => arictle.ArticleNumber),
                OnCommercialCallback);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the articles
        /// </summary>
        public ObservableCollection<ArticleViewModel> Articles
        {
            get
            {
                // Lazily created on first read, so the constructor's AddRange always finds a
                // collection.
                return _articles ?? (_articles = new ObservableCollection<ArticleViewModel>());
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Defines the services
        /// </summary>
        private void DefineServices()
        {
            var serviceLocator = ServiceLocator.Current;
            if (serviceLocator == null) return;
            _productService = serviceLocator.GetInstance<IProductService>();
            _localeAppComponent = serviceLocator.GetInstance<ILocaleAppComponent>();
            _commercialService = serviceLocator.GetInstance<ICommercialService>();
        }

        private void OnCommercialCallback(IEnumerable<CommercialData> datas)
        {
            // Only a List<CommercialData> is used as is; any other sequence, or null, becomes an
            // empty list, and the method then returns without touching any price.
            var commercialDatas = datas as List<CommercialData> ?? new List<CommercialData>();

            if (!commercialDatas.Any())
            {
                return;
            }

            foreach (var article in Articles)
            {
                // When several entries share an Mlfb, only the first is used; an article with no
                // matching entry keeps its current SinglePrice.
                var commercialData = commercialDatas.FirstOrDefault(data => data.Mlfb == article.ArticleNumber);
                if (commercialData != null)
                {
                    // The price from GetPrice(1) is formatted with the entry's currency, and
                    // setting SinglePrice raises PropertyChanged so the view updates.
                    article.SinglePrice = CurrencyHelper.GetDisplayedPrize(commercialData.Currency, commercialData.GetPrice(1), false, true);
                }
            }
        }

        #endregion
    }
}
