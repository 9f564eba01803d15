/*
 * Lazily builds a tree of power supply catalog items for a popup. When a non-article node is
 * expanded, it asks the product service for the articles of its device type and keeps only those
 * in the allowed list. It then yields the ordinary articles as leaves, followed by one "SIPLUS"
 * folder when any articles remain. That folder stores its parent's Id in _deviceTypeId, so
 * expanding it runs the same query and yields only the remaining articles. Every child receives
 * the same allowed list, service and culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleChooser.ViewModels;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.AdditionalInformation.Popups
{
    internal class PowerSupplyCatalogItemViewModel : CatalogItemViewModelBase
    {
        #region Constructors

        public PowerSupplyCatalogItemViewModel(CatalogItem catalogItem, IEnumerable<string> availablePowerSupplies,
            IProductService productService, CultureInfo culture) : base(catalogItem)
        {
            _availablePowerSupplies = availablePowerSupplies;
            _productService = productService;
            _culture = culture;
        }

        #endregion Constructors

        #region Methods

        protected override IEnumerable<CatalogItemViewModelBase> GetChildren(CatalogItem parentCatalogItem)
        {
            // Articles are leaves, so they never query the product service.
            if (parentCatalogItem.IsArticle)
            {
                yield break;
            }

            // Children are taken from the device type with this node's Id (or, for the SIPLUS folder,
            // the device type it was created under), so the Id must be one the product service knows.
            var allPowerSupplies = _productService.GetArticlesForDeviceType(_deviceTypeId ?? parentCatalogItem.Id, true);
            // Contains is called once per returned article, so a lazily evaluated allowed list is
            // re-enumerated each time; e.g. returned A, B, C with allowed {A, C} leaves A, C.
            var filteredPowerSupplies = allPowerSupplies.Where(mlfb => _availablePowerSupplies.Contains(mlfb)).ToList();
            var normalArticles = MlfbFilterHelper.ExceptSiplus(_productService, filteredPowerSupplies).ToList();
            // Anything ExceptSiplus drops ends up here; e.g. if it keeps only A from A, C, then C
            // goes to the SIPLUS folder.
            var siplusArticles = filteredPowerSupplies.Except(normalArticles).ToList();

            // Only the synthetic folder created below has this Id, and it lists just the SIPLUS
            // articles.
            if (parentCatalogItem.Id == "SIPLUS")
            {
                foreach (var siPlus in siplusArticles)
                {
                    var productType = _productService.GetArticleText(siPlus, _culture);
                    var manufacturerArticleNumber = _productService.GetArticleType(siPlus);
                    CatalogItem catalogItem = new CatalogItem(siPlus, productType, manufacturerArticleNumber, "Article",
                        parentCatalogItem) {IsEnabled =  true };
                    yield return new PowerSupplyCatalogItemViewModel(catalogItem, _availablePowerSupplies, _productService, _culture);
                }

                yield break;
            }

            foreach (var article in normalArticles)
            {
                var productType = _productService.GetArticleText(article, _culture);
                var manufacturerArticleNumber = _productService.GetArticleType(article);
                CatalogItem catalogItem = new CatalogItem(article, productType, manufacturerArticleNumber, "Article",
                    parentCatalogItem) { IsEnabled = true };
                yield return new PowerSupplyCatalogItemViewModel(catalogItem, _availablePowerSupplies, _productService, _culture);
            }

            // A folder is added only when there is at least one SIPLUS article, so no empty folder
            // appears.
            if (!siplusArticles.Any())
            {
                yield break;
            }

            CatalogItem catalogItemSiPlusFolder = new CatalogItem("SIPLUS", "SIPLUS", null, "Folder", parentCatalogItem) { IsEnabled = true};
            // Sets the private field through an object initializer, which is allowed because the
            // code is inside the same class.
            yield return new PowerSupplyCatalogItemViewModel(catalogItemSiPlusFolder, _availablePowerSupplies, _productService, _culture)
                { _deviceTypeId = parentCatalogItem.Id };
        }

        #endregion Methods

        #region Fields

        private readonly IEnumerable<string> _availablePowerSupplies;

        private readonly CultureInfo _culture;

        /// <summary>
        /// Set only on SIPLUS folder nodes; stays null on every other node.
        /// </summary>
        private string _deviceTypeId;

        private readonly IProductService _productService;

        #endregion Fields
    }
}
