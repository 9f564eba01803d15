/*
 * Presents the catalog item currently chosen in an article selector model: its order number,
 * localized texts and descriptions, price, package unit, a graphic and the proposed order
 * quantity. The constructor subscribes to the model's current-article, culture and mall-connection
 * events. Each handler re-raises property change notifications, and the bound view then re-reads
 * getters that compute their values on demand from the model's product, text and commercial
 * services. Setting the quantity creates, updates or removes the matching article on the current
 * device through commands, while setting the price marks the item as edited and forwards the value
 * through the meta infos. Reset detaches the three handlers, clears the model and the current
 * item, and disposes the graphic presenter.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleSelector.Models;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.Helper;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Base.SelectionTool.Globalization;
using Cyravex.Business.ProductDefinition.Model.Graphics;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Text;
using Cyravex.Units;
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleSelector.ViewModels
{
    public class ArticleInformationViewModel : ViewModelBase
    {
        /// <summary>
        /// Catalog item property key under which the ArticlePrice setter stores a bool: true after
        /// a price is entered, false after it is reset; IsPriceDeletable reads it back.
        /// </summary>
        private const string PriceEditedKey = "CatalogItemPriceIsEdited";
        /// <summary>
        /// Text key resolved through the text component when no commercial data or only a zero
        /// price is known.
        /// </summary>
        private const string PrizeOnRequest = "Order.MasterView.PrizeOnRequest";
        /// <summary>
        /// Backing field of ArticleProposedOrderQuantity; OnCurrentArticleChanged writes it
        /// directly, so loading the quantity from the graph does not run the create/update/remove
        /// synchronization.
        /// </summary>
        private int _articlePoposedOrderQuantity;
        private ArticleSelectorModel _articleSelectorModel;
        /// <summary>
        /// Holds whatever the last read of ArticlePrice fetched; ArticlePriceDisplayText uses it
        /// without fetching, which is why UpdatePriceProperties raises ArticlePrice before the
        /// display text.
        /// </summary>
        private CommercialData _commercialData;
        /// <summary>
        /// Stays null until the first non-null article event; items whose IsArticle is false are
        /// stored too and still drive the description, caption and graphic.
        /// </summary>
        private CatalogItem _currentCatalogItem;
        private string _graphicContent;
        private IGraphicPresenterArea _graphicPresenter;

        public ArticleInformationViewModel(ArticleSelectorModel articleSelectorModel)
        {
            _articleSelectorModel = articleSelectorModel;
            // These three subscriptions are exactly the ones Reset removes again.
            _articleSelectorModel.CurrentArticleChanged += OnCurrentArticleChanged;
            _articleSelectorModel.MetaInfos.LocalAppComponent.CultureChanged += OnCultureChanged;
            _articleSelectorModel.MetaInfos.CommercialService.MallConnectionChanged += OnMallConnectionChanged;

            RegistCommands();
        }

        public string ArticleMlfb
        {
            get
            {
                if (null == _currentCatalogItem || !_currentCatalogItem.IsArticle)
                    return null;

                return _currentCatalogItem.Mlfb;
            }
        }

        /// <summary>
        /// Each read asks the commercial service afresh, using the selector context of the current
        /// catalog device type, and caches the result in _commercialData.
        /// </summary>
        public double? ArticlePrice
        {
            get
            {
                if (!ShowPrice || _currentCatalogItem == null || !_currentCatalogItem.IsArticle ||
                    _articleSelectorModel == null)
                    return null;
                    
                _commercialData = _articleSelectorModel.MetaInfos.CommercialService.GetCommercialData(_currentCatalogItem.Mlfb,
                    _articleSelectorModel.MetaInfos.GetArticleSelectorContext(_articleSelectorModel.CurrentCatalogDeviceType));

                return _commercialData?.Price;
            }
            set
            {
                if (!ShowPrice || _currentCatalogItem == null || !_currentCatalogItem.IsArticle ||
                    _articleSelectorModel == null)
                    return;

                // A non-null value flags the item as edited and null clears the flag; the setter
                // keeps no price itself, so the next read fetches it from the commercial service
                // again.
                _currentCatalogItem.SetProperty(PriceEditedKey, value.HasValue);
                _articleSelectorModel.MetaInfos.RaiseArticlePriceChanged(_articleSelectorModel.CurrentDevice, _currentCatalogItem.Mlfb,
                    value);
                RaisePropertyChanged(() => ArticlePrice);
                RaisePropertyChanged(() => IsPriceDeletable);
            }
        }

        public string ArticlePriceDisplayText
        {
            get
            {
                if (!ShowPrice || _currentCatalogItem == null || !_currentCatalogItem.IsArticle ||
                    _articleSelectorModel == null)
                    return null;

                // No data, or a price within double.Epsilon of zero (for example 0.0), is shown as
                // the price-on-request text rather than a formatted amount.
                if (_commercialData == null || Math.Abs(_commercialData.Price) < double.Epsilon)
                    return _articleSelectorModel.MetaInfos.TextAppComponent.GetText(PrizeOnRequest);

                // Formats the value returned by GetPrice(1) together with the currency of the
                // cached commercial data.
                return CurrencyHelper.GetDisplayedPrize(_commercialData.Currency, _commercialData.GetPrice(1), true);
            }
        }

        /// <summary>
        /// The setter runs the synchronization on every assignment, even when the value is
        /// unchanged, and raises no change notification of its own.
        /// </summary>
        public int ArticleProposedOrderQuantity
        {
            get
            {
                return _articlePoposedOrderQuantity;
            }

            set
            {
                // A negative value is still stored, but OnPoposedOrderQuantityChanged then returns
                // without touching the graph.
                _articlePoposedOrderQuantity = value;
                OnPoposedOrderQuantityChanged();
            }
        }

        public string ArticleText
        {
            get
            {
                if (null == _currentCatalogItem || !_currentCatalogItem.IsArticle || _articleSelectorModel == null)
                    return null;

                return _articleSelectorModel.MetaInfos.ProductService.GetIdText(_currentCatalogItem.Mlfb, _articleSelectorModel.MetaInfos.LocalAppComponent.CurrentCulture, false);
            }
        }

        /// <summary>
        /// Without a current item the family-level property text is used; otherwise the product and
        /// device-specific descriptions are fetched, and results equal to the id are treated as
        /// untranslated.
        /// </summary>
        public string Description
        {
            get
            {
                if (null == _currentCatalogItem)
                    return GetFamilyPropertyText("ArticleSelectorDescription");

                if (_articleSelectorModel == null)
                    return null;

                var id = _currentCatalogItem.Id;
                var productService = _articleSelectorModel.MetaInfos.ProductService;
                var culture = _articleSelectorModel.MetaInfos.LocalAppComponent.CurrentCulture;

                var textProductVariant = productService.GetDescription(id, culture, "Description");
                var textDeviceVariant = productService.GetDescription(id, culture, "DescriptionSpecific");

                if (textProductVariant == null && textDeviceVariant == null)
                    return null;

                // Both lookups came back as the bare id, so there is nothing to show.
                if (id == textProductVariant && id == textDeviceVariant)
                    return null;

                // For an article, a product variant equal to the raw key, e.g.
                // "Ipt.A1.Description" for id "A1", suppresses the description entirely, even when
                // the device variant is translated.
                if (textProductVariant == string.Format("Ipt.{0}.Description", id) && _currentCatalogItem.IsArticle)
                    return null;

                // jeweils die Varianten zurückgeben, die für die currentCatalogItem Id übersetzt wurden
                if (textDeviceVariant != _currentCatalogItem.Id)
                    return textDeviceVariant;

                // Reached only when the device-specific variant equals the id, so a translated
                // device text always wins over the product text.
                if (textProductVariant != _currentCatalogItem.Id)
                    return textProductVariant;

                return null;
            }
        }

        /// <summary>
        /// Articles get no caption; other items get their product description, or their own Text
        /// when that description is just the id.
        /// </summary>
        public string DescriptionCaption
        {
            get
            {
                if (null == _currentCatalogItem)
                    return GetFamilyPropertyText("ArticleSelectorDescriptionCaption");

                if (_articleSelectorModel == null || _currentCatalogItem.IsArticle)
                    return null;

                var id = _currentCatalogItem.Id;
                var productService = _articleSelectorModel.MetaInfos.ProductService;
                var culture = _articleSelectorModel.MetaInfos.LocalAppComponent.CurrentCulture;

                var textProductVariant = productService.GetDescription(id, culture, "Description");
                return textProductVariant == id ? _currentCatalogItem.Text : textProductVariant;
            }
        }

        public string GraphicContent
        {
            get
            {
                return _graphicContent;
            }

            // Equal values are ignored so the view is not notified without a change.
            private set
            {
                if (value == _graphicContent)
                    return;

                _graphicContent = value;
                RaisePropertyChanged(() => GraphicContent);
            }
        }

        public IGraphicPresenterArea GraphicPresenter
        {
            get
            {
                return _graphicPresenter;
            }

            set
            {
                _graphicPresenter = value;
                RaisePropertyChanged(() => GraphicPresenter);
            }
        }

        public bool HasDescription
        {
            get { return !string.IsNullOrEmpty(Description); }
        }

        public bool HasDescriptionCaption
        {
            // A caption is shown only together with a non-empty description.
            get { return !string.IsNullOrEmpty(DescriptionCaption) && HasDescription; }
        }

        public bool HideAmount
        {
            get
            {
                return _articleSelectorModel?.MetaInfos != null && _articleSelectorModel.MetaInfos.HideAmount;
            }
        }

        public bool IsEnabled
        {
            get
            {
                return null != _currentCatalogItem && _currentCatalogItem.IsArticle;
            }
        }

        public bool IsPriceDeletable
        {
            get
            {
                // Reading ArticlePrice here triggers another commercial service lookup; the cast
                // relies on the setter having stored a bool under PriceEditedKey.
                if (!IsPriceReadOnly && ArticlePrice.HasValue && _currentCatalogItem.GetProperty(PriceEditedKey) != null)
                    return (bool)_currentCatalogItem.GetProperty(PriceEditedKey);

                return false;
            }
        }

        public bool IsPriceReadOnly
        {
            get
            {
                // && binds tighter than ||, so the price is read-only when the meta infos say so
                // or when no article is selected.
                return _articleSelectorModel?.MetaInfos != null && _articleSelectorModel.MetaInfos.IsPriceReadOnly ||
                       !IsEnabled;
            }
        }

        public string PackageUnit
        {
            get
            {
                if (null == _currentCatalogItem || !_currentCatalogItem.IsArticle)
                    return null;

                // The package unit text is the minimum order quantity in invariant format followed
                // by the article's localized quantity unit, e.g. "5 pieces".
                var minOrderQuantity = OrderHelper.GetMinProposedOrderQuantityValue(_articleSelectorModel.MetaInfos.ProductService, ArticleMlfb);
                return minOrderQuantity.ToString(CultureInfo.InvariantCulture) + " " +
                    OrderQuantityHelper.GetLocalizedQuantityUnit(ArticleMlfb, minOrderQuantity == 1, _articleSelectorModel.MetaInfos.ProductService, _articleSelectorModel.MetaInfos.TextAppComponent);
                
            }
        }

        public DelegateCommand ResetEditAccessoryPriceCommand { get; private set; }

        public bool ShowPackageUnit
        {
            get
            {
                if (null == _currentCatalogItem || !_currentCatalogItem.IsArticle)
                    return false;

                // Shown only for minimum quantities above 1; PackageUnit still passes
                // minOrderQuantity == 1 to pick the unit form.
                return OrderHelper.GetMinProposedOrderQuantityValue(_articleSelectorModel.MetaInfos.ProductService, ArticleMlfb) > 1;
            }
        }

        public bool ShowPrice
        {
            get
            {
                return _articleSelectorModel.MetaInfos.CommercialService.IsConnected();
            }
        }

        private DeviceFamily GetDeviceFamily()
        {
            var deviceFamilyName = _articleSelectorModel.CurrentCatalogDeviceType;
            return _articleSelectorModel.MetaInfos.ProductService.GetDeviceFamily(deviceFamilyName);
        }

        /// <summary>
        /// Looks up the property on the current device family and translates its value as a text
        /// key; a missing family or property yields an empty string, so HasDescription is false.
        /// </summary>
        private string GetFamilyPropertyText(string propertyKey)
        {
            var deviceFamily = GetDeviceFamily();
            if (null == deviceFamily)
                return string.Empty;

            var propertyValue = _articleSelectorModel.MetaInfos.ProductService.GetPropertyValueById(deviceFamily.Name, propertyKey);
            if (!propertyValue.IsNull)
                return _articleSelectorModel.MetaInfos.TextAppComponent.GetText(propertyValue.AsString());

            return string.Empty;
        }

        private void OnCultureChanged(CultureInfo cultureInfo)
        {
            RaisePropertiesChanged();
        }

        private void OnCurrentArticleChanged(CatalogItem catalogItem)
        {
            // A null item is ignored and the previous item stays current; Refresh therefore does
            // nothing while no item was ever set.
            if (null == catalogItem)
                return;

            _currentCatalogItem = catalogItem;

            var targetDevice = _articleSelectorModel.CurrentDevice;
            // Articles already placed on the current device with the same order number; only the
            // first match's quantity is shown, and non-article items always show 0.
            var foundArticlesByPredicate = DeviceHelper.GetArticles<Article>(_articleSelectorModel.MetaInfos.SolutionGraph, targetDevice).ToList()
                .Where(item => item.Mlfb == _currentCatalogItem.Mlfb).ToList();

            if (foundArticlesByPredicate.Any() && _currentCatalogItem.IsArticle)
                _articlePoposedOrderQuantity = foundArticlesByPredicate.First().ProposedOrderQuantity;
            else
                _articlePoposedOrderQuantity = 0;

            // The graphic is rebuilt before the notifications so GraphicPresenter is raised with
            // its new value.
            UpdateGraphicPresenter(_currentCatalogItem.Mlfb);
            RaisePropertiesChanged();
        }

        private void OnMallConnectionChanged()
        {
            UpdatePriceProperties();
        }

        /// <summary>
        /// Example traces: quantity 3 with no matching article creates one with 3; quantity 3 with
        /// a match updates the first match and ArticleCountInIdentifier; quantity 0 with matches
        /// removes all of them; 0 without a match does nothing.
        /// </summary>
        private void OnPoposedOrderQuantityChanged()
        {
            if (!IsEnabled || _articlePoposedOrderQuantity < 0)
                return;

            var targetDevice = _articleSelectorModel.CurrentDevice;
            var foundArticlesByPredicate = DeviceHelper.GetArticles<Article>(_articleSelectorModel.MetaInfos.SolutionGraph, targetDevice).Where(item =>
                    item.Mlfb == _currentCatalogItem.Mlfb)
                .ToList();

            if (!foundArticlesByPredicate.Any() && _articlePoposedOrderQuantity > 0)
            {
                var createArticleCommand = new CreateArticleCommand
                {
                    ProposedOrderQuantity = _articlePoposedOrderQuantity,
                    Target = targetDevice,
                    Mlfb = _currentCatalogItem.Mlfb
                };
                createArticleCommand.Execute(null);
            }
            else if (foundArticlesByPredicate.Any() && _articlePoposedOrderQuantity > 0)
            {
                foundArticlesByPredicate.First().ProposedOrderQuantity = _articlePoposedOrderQuantity;
                _articleSelectorModel.ArticleCountInIdentifier = _articlePoposedOrderQuantity;
            }

            // Uses the list gathered before any create, so an article created in this same call is
            // never removed.
            if (foundArticlesByPredicate.Any() && _articlePoposedOrderQuantity == 0)
            {
                var removeArticleCommand = new RemoveArticlesCommand();
                removeArticleCommand.Articles.AddRange(foundArticlesByPredicate);
                removeArticleCommand.Execute(null);
            }
        }

        private bool OnResetEditAccessoryPriceCommandCanExecute()
        {
            return true;
        }

        private void OnResetEditAccessoryPriceCommandExecute()
        {
            // Goes through the setter, which clears the edited flag and raises the price-changed
            // event with null.
            ArticlePrice = null;

            UpdatePriceProperties();
        }

        /// <summary>
        /// Raises the content properties first and the price group last.
        /// </summary>
        private void RaisePropertiesChanged()
        {
            RaisePropertyChanged(() => ArticleProposedOrderQuantity);
            RaisePropertyChanged(() => PackageUnit);
            RaisePropertyChanged(() => ArticleMlfb);
            RaisePropertyChanged(() => ArticleText);
            RaisePropertyChanged(() => IsEnabled);
            RaisePropertyChanged(() => Description);
            RaisePropertyChanged(() => HasDescription);
            RaisePropertyChanged(() => DescriptionCaption);
            RaisePropertyChanged(() => HasDescriptionCaption);
            RaisePropertyChanged(() => GraphicPresenter);

            UpdatePriceProperties();
        }

        /// <summary>
        /// Re-runs the article-change handler on the stored item, reloading the quantity from the
        /// graph and rebuilding the graphic.
        /// </summary>
        public override void Refresh()
        {
            if (_articleSelectorModel == null)
                return;

            OnCurrentArticleChanged(_currentCatalogItem);
        }

        private void RegistCommands()
        {
            ResetEditAccessoryPriceCommand = new DelegateCommand(OnResetEditAccessoryPriceCommandExecute,
                OnResetEditAccessoryPriceCommandCanExecute);
        }

        /// <summary>
        /// After this the instance no longer reacts to model events, and getters that check for a
        /// model or an item return their empty results.
        /// </summary>
        public override void Reset()
        {
            if (_articleSelectorModel != null)
            {
                _articleSelectorModel.CurrentArticleChanged -= OnCurrentArticleChanged;
                _articleSelectorModel.MetaInfos.LocalAppComponent.CultureChanged -= OnCultureChanged;
                _articleSelectorModel.MetaInfos.CommercialService.MallConnectionChanged -= OnMallConnectionChanged;
            }

            _articleSelectorModel = null;
            _currentCatalogItem = null;
            _graphicPresenter?.Dispose();
            _graphicPresenter = null;
        }

        private void UpdateGraphicPresenter(string mlfb)
        {
            // The previous presenter is disposed and cleared before any new graphic is looked up.
            if (_graphicPresenter != null)
            {
                GraphicPresenter.Dispose();
                GraphicPresenter = null;
            }

            if (_articleSelectorModel?.MetaInfos == null)
                return;

            // A GetGraphic delegate takes precedence; when it returns a graphic, its content is
            // used and no presenter is created.
            if (_articleSelectorModel.MetaInfos.GetGraphic != null)
            {
                var device = _articleSelectorModel.CurrentDevice;
                var graphic = _articleSelectorModel.MetaInfos.GetGraphic.Invoke(mlfb,
                    device?.DeviceTypeId ?? string.Empty);
                if (graphic != null)
                {
                    GraphicContent = graphic.GraphicContent;
                    return;
                }
            }

            // The image key is the current item's id, or the device family name when no item is
            // selected; with neither, no presenter is created.
            string key = null;
            if (null == _currentCatalogItem)
            {
                var deviceFamily = GetDeviceFamily();
                if (null != deviceFamily)
                    key = deviceFamily.Name;
            }
            else
                key = _currentCatalogItem.Id;

            if (string.IsNullOrEmpty(key))
                return;

            var metaInformation = new GraphicMetaInfos(_articleSelectorModel.MetaInfos.ProductService, _articleSelectorModel.MetaInfos.Logger,
                ImageTypes.CatalogItem);
            GraphicPresenter = GraphicPresenterFactory.GetGraphicPresenter(key, metaInformation, null);
        }

        /// <summary>
        /// Raises the price-related properties after connection changes, resets and article
        /// changes; ShowPrice comes first because the other getters depend on it.
        /// </summary>
        private void UpdatePriceProperties()
        {
            RaisePropertyChanged(() => ShowPrice);
            RaisePropertyChanged(() => ArticlePrice);
            RaisePropertyChanged(() => ArticlePriceDisplayText);
            RaisePropertyChanged(() => IsPriceReadOnly);
            RaisePropertyChanged(() => IsPriceDeletable);
        }
    }
}
