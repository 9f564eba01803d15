/*
 * Backs the information popup for one catalog item, exposing its text, description, image, Mlfb
 * and price. Services are looked up from the service locator when the view model is created. For
 * items whose type is "Article", a commercial data request is started, and its callback fills
 * SinglePrice and raises its change notification. Most properties query the product service on
 * each access; only the image presenter is cached.
 */
using System;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects;
using Cyravex.Base.SelectionTool.Globalization;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Logging;
using Cyravex.ServiceLocation;
using Cyravex.Windows.Prism.Popup;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Information.ViewModels
{
    internal class InformationViewModel : BasePopupViewModel
	{
		#region Construction and destruction

		public InformationViewModel(CatalogItem catalogItem, bool allowSelection)
		{
			AllowSelection = allowSelection;
			_catalogItem = catalogItem;
			// Must run before the request below, which uses the commercial service it sets.
			DefineServices();
			
			if (CatalogType == "Article")
			{
				_commercialService.GetCommercialDataAsync(_catalogItem.Mlfb, OnCommercialCallback);
			}
			
		}
		
		#endregion

		#region Public properties

        /// <summary>
        /// Looks up the item's "AdditionalCatalogInfo" property by Id on every access;
        /// AdditionalInfoVisibility below repeats that lookup.
        /// </summary>
        public string AdditionalInfoUrl => _productService.GetArticlePropertyValue(_catalogItem.Id, "AdditionalCatalogInfo").AsString(null);

        public bool AdditionalInfoVisibility => !string.IsNullOrEmpty(AdditionalInfoUrl);

        public bool AllowSelection { get; }

		public string CatalogType => _catalogItem.CatalogItemType;

		public string Description => _productService.GetDescription(_catalogItem.Id, _localeAppComponent.CurrentCulture);

        public IGraphicPresenterArea ImagePresenter
        {
            get
            {
                if (_imagePresenter != null)
                {
                    return _imagePresenter;
                }

                var imageMetaInfo = new GraphicMetaInfos(_productService, _logger);
                // Created once on first access, which ShowImage also triggers, and reused
                // afterwards.
                _imagePresenter = GraphicPresenterFactory.GetGraphicPresenter(_catalogItem.Id, imageMetaInfo);

                return _imagePresenter;
            }
        }

		public bool ShowImage => ImagePresenter.HasImage;

		public string Mlfb => _catalogItem.Mlfb;

		/// <summary>
		/// Hidden when the description text equals the item's Id.
		/// </summary>
		public bool ShowDescription => Description != _catalogItem.Id;

        public bool ShowMlfb => _catalogItem.CatalogItemType == "Article";

        public string SinglePrice { get; set; }

        /// <summary>
        /// Articles use their Mlfb, all other items their Text.
        /// </summary>
        public string SiosId => _catalogItem.CatalogItemType == "Article" ? _catalogItem.Mlfb : _catalogItem.Text;

        public bool ShowSiosButton => !_catalogItem.IsFolder;

		public string Text => _catalogItem.Text;

		#endregion

		#region Private methods

		private void DefineServices()
		{
			IServiceLocator serviceLocator = ServiceLocator.Current;
			
			if (serviceLocator == null)
			{
				// Without a locator all four service fields stay null.
				return;
			}

			_productService = serviceLocator.GetInstance<IProductService>();
			_logger = serviceLocator.GetInstance<ILogger>();
			_localeAppComponent = serviceLocator.GetInstance<ILocaleAppComponent>();
			_commercialService = serviceLocator.GetInstance<ICommercialService>();
		}

		private void OnCommercialCallback(CommercialData commercialData)
		{
			if (commercialData == null)
			{
				throw new ArgumentNullException(nameof(commercialData));
			}

			// SinglePrice has no notification of its own, so the change is raised by hand after
			// setting it.
			SinglePrice = CurrencyHelper.GetDisplayedPrize(commercialData.Currency, commercialData.GetPrice(1));
			RaisePropertyChanged(() => SinglePrice);
		}

		#endregion

		#region Private member

		private readonly CatalogItem _catalogItem;
		private ICommercialService _commercialService;
	    private IGraphicPresenterArea _imagePresenter;
		private ILocaleAppComponent _localeAppComponent;
		private ILogger _logger;
        private IProductService _productService;
		#endregion
	}
}
