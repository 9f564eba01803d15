/*
 * Wraps one advanced-search result row for display, copying id, type, name, device type names and
 * an image URL from the result item and showing a mall price taken from the core's price cache.
 * The constructor loads the cached price, then subscribes to price, search-finished,
 * mall-connection and culture events so the price text is reloaded or reformatted. Reset removes
 * those handlers and Refresh re-adds them around the base refresh. Opening the info popup builds
 * an InfoPopupViewModel for this result and the currently selected device and shows it modally.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects;
using Cyravex.Base.SelectionTool.Globalization;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.States;
using Cyravex.ServiceLocation;
using Cyravex.SelectionTool.Product.ProductSearch.ValueObjects;
using Cyravex.SelectionTool.Product.ProductSearch.ViewModels.Popup;
using Cyravex.SelectionTool.Product.ProductSearch.Views.Popup;
using Cyravex.TstCloud.Business.ProjectionEntities;
using Cyravex.TstCloud.Business.Web.Models.Search;
using Cyravex.Windows.Prism;
using Cyravex.Windows.Prism.Popup;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.SelectionTool.Product.ProductSearch.ViewModels
{
    [DebuggerDisplay("Id={Id}, Text={Text}, Type={Type}")]
    internal class SearchResultViewModel : ViewModelBase
    {
        private readonly ProductSearchCore _core;
        private readonly MainViewModel _parent;
        private string _graphicUrl;
        private bool _hasPrice;
        private string _mallPrice;

        public SearchResultViewModel(
            ProductSearchCore core,
            MainViewModel parent,
            AdvancedSearchResultItem advancedSearchResultItem,
            string applicationUrl)
        {
            _core = core;
            _parent = parent;
            Id = advancedSearchResultItem.Id;
            Type = advancedSearchResultItem.Type;
            // The image path is appended to the application URL by plain string concatenation.
            GraphicUrl = applicationUrl + advancedSearchResultItem.ImageUrl;
            ApplicationUrl = applicationUrl;
            DeviceTypesNames = advancedSearchResultItem.DeviceTypeNamesList;
            Text = advancedSearchResultItem.Name;
            CreateCommands();

            // Loads the price before subscribing, so the first value comes from the cache as it is
            // now.
            GetMallData();
            _core.MallPricesChanged += OnMallConnectionOrPricesChanged;
            _parent.SearchFinished += OnMallConnectionOrPricesChanged;
            _core.CommercialService.MallConnectionChanged += OnMallConnectionOrPricesChanged;
            _core.LocaleAppComponent.CultureChanged += OnCultureChanged;
        }

        private void OnCultureChanged(CultureInfo cultureInfo)
        {
            SetPrice();
        }

        private void OnMallConnectionOrPricesChanged()
        {
            // When disconnected nothing is reloaded, so MallPrice keeps whatever text it last had.
            if(_core.CommercialService.IsConnected())
            {
                GetMallData();
            }
        }

        public string ApplicationUrl { get; set; }
        /// <summary>
        /// Built anew by the factory on each read, so ArticleHasImage performs two lookups and the
        /// popup receives the presenter created when it opens.
        /// </summary>
        public IGraphicPresenterArea ArticleGraphicPresenter =>
            GraphicPresenterFactory.GetGraphicPresenter(
                Id,
                new GraphicMetaInfos(_core.ProductService, _core.Logger, ImageTypes.Symbol));

        public bool ArticleHasImage => ArticleGraphicPresenter==null ? false : !ArticleGraphicPresenter.IsEmptyGraphic;
        public List<string> DeviceTypesNames { get; set; }

        public string DeviceTypesString
        {
            get
            {
                if(DeviceTypesNames==null)
                {
                    return string.Empty;
                }

                var count = DeviceTypesNames.Count;
                // Examples: [A] fills the WithoutAnd text with A; [A, B] fills WithAnd with A and
                // B; [A, B, C, D] fills WithAnd with "A, B" and C, leaving D out. An empty list
                // falls through to an empty string.
                if(count==1)
                {
                    return string.Format(_core.TextProvider.GetText("AdvancedSearch.DeviceTypes.WithoutAnd"),
                        DeviceTypesNames.First());
                }

                if(count==2)
                {
                    return string.Format(_core.TextProvider.GetText("AdvancedSearch.DeviceTypes.WithAnd"),
                        DeviceTypesNames.Take(1).First(), DeviceTypesNames.Skip(1).Take(1).First());
                }

                if(count>2)
                {
                    return string.Format(_core.TextProvider.GetText("AdvancedSearch.DeviceTypes.WithAnd"),
                        string.Join(", ", DeviceTypesNames.Take(2)), DeviceTypesNames.Skip(2).Take(1).First());
                }

                return string.Empty;
            }
        }

        public string GraphicUrl
        {
            get { return _graphicUrl; }
            set
            {
                _graphicUrl = value;
                RaisePropertyChanged(() => GraphicUrl);
            }
        }

        private void GetMallData()
        {
            // Ids missing from the cache give null, which makes SetPrice fall back to the loading
            // text.
            MallData = _core.MallPrices.ContainsKey(Id) ? _core.MallPrices[Id] : null;
            SetPrice();
        }

        private void SetPrice()
        {
            // For a non-article with no data this empty string is the final value, since
            // SetPriceLoadingString only changes articles.
            MallPrice = MallData != null ? CurrencyHelper.GetDisplayedPrize(MallData.Currency, MallData.Price) : string.Empty;
            if (MallData==null)
            {
                SetPriceLoadingString();
            }
        }

        private void SetPriceLoadingString()
        {
            // Non-articles keep an empty price. Articles show the loading text only while
            // connected, because a price can only arrive then.
            if(IsArticle && _core.CommercialService.IsConnected())
            {
                MallPrice = _core.TextProvider.GetText("AdvancedSearch.Price.Loading");
            }
            if(IsArticle && !_core.CommercialService.IsConnected())
            {
                MallPrice = string.Empty;
            }
        }

        private CommercialData MallData { get; set; }

        public string MallPrice
        {
            get { return _mallPrice; }
            set
            {
                _mallPrice = value;
                // HasPrice is only ever set to true here; an empty value leaves it as it was, so
                // once a price has shown the flag stays true.
                if(!string.IsNullOrEmpty(value))
                {
                    HasPrice = true;
                }
                RaisePropertyChanged(() => MallPrice);
            }
        }

        public bool HasPrice
        {
            get { return _hasPrice; }
            set
            {
                _hasPrice = value;
                RaisePropertyChanged(() => HasPrice);
            }
        }

        public string Id { get; }

        public DelegateCommand OpenInfoPopupCommand { get; set; }
        public string Text { get; set; }
        public string Type { get; set; }
        public bool IsArticle => AdvancedSearchHelper.IdentifiableIsArticle(Type);

        private void CreateCommands()
        {
            OpenInfoPopupCommand = new DelegateCommand(
                OnOpenInfoPopupCommandExecute, () => true);
        }

        private void OnOpenInfoPopupCommandExecute()
        {
            // The popup targets the device held by DevicesSelectedState at the moment the command
            // runs.
            var currentDevice = ServiceLocator.Current.GetInstance<IStateMachineClientBusiness>().GetState<DevicesSelectedState>().Device;

            var popupService = ServiceLocator.Current.GetInstance<IPopupService>();
            var popupData = new AdvancedSearchResultPopupData(Id, Type, currentDevice, _core.LocaleAppComponent.CurrentCulture);
            var viewModel = new InfoPopupViewModel(_core, popupData, currentDevice, ArticleGraphicPresenter);
            popupService.ShowModal<InfoPopupView>(viewModel);
        }

        public override void Reset()
        {
            // Detaches all four handlers so the core, parent and commercial service no longer call
            // into this row.
            _core.MallPricesChanged -= OnMallConnectionOrPricesChanged;
            _parent.SearchFinished -= OnMallConnectionOrPricesChanged;
            _core.LocaleAppComponent.CultureChanged -= OnCultureChanged;
            _core.CommercialService.MallConnectionChanged -= OnMallConnectionOrPricesChanged;
        }

        public override void Refresh()
        {
            _core.LocaleAppComponent.CultureChanged -= OnCultureChanged;
            _core.MallPricesChanged -= OnMallConnectionOrPricesChanged;
            _parent.SearchFinished -= OnMallConnectionOrPricesChanged;
            _core.CommercialService.MallConnectionChanged -= OnMallConnectionOrPricesChanged;

            // Removing every handler before the base refresh and adding it back afterwards keeps
            // one subscription per handler whether or not they were attached before, as after
            // Reset.
            base.Refresh();

            _core.MallPricesChanged += OnMallConnectionOrPricesChanged;
            _core.LocaleAppComponent.CultureChanged += OnCultureChanged;
            _parent.SearchFinished += OnMallConnectionOrPricesChanged;
            _core.CommercialService.MallConnectionChanged += OnMallConnectionOrPricesChanged;
        }
    }
}
