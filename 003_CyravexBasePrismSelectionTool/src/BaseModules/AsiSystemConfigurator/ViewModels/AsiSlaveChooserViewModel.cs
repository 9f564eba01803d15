/*
 * On construction, opens the modern catalog as a popup rooted at the AsInterface device type and
 * stores the user's pick as an ArticleChooserResult. The constructor first resolves the locale and
 * product services from the service locator, because RefreshInternal needs both to build the root
 * item and the folder filter. Catalog items of type Accessory, and folders with no non-accessory
 * children, are filtered out, while accessories are still offered alongside the chosen article.
 * Result stays null when the popup yields no article number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleChooser.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ValueObjects;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ServiceLocation;
using Cyravex.Windows.Prism;
using Cyravex.Units;
using static Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.CatalogConstants;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.AsiSystemConfigurator.ViewModels
{
    /// <summary>
    /// Not a real view model. The only purpose of this class is to be able to show the catalog diretly instead of having an activity with a WPF trigger.
    /// </summary>
    public class AsiSlaveChooserViewModel : ViewModelBase
    {
        /// <summary>
        /// This field is set only by DefineServices.
        /// </summary>
        private ILocaleAppComponent _localeAppComponent;
        private IProductService _productService;

        public AsiSlaveChooserViewModel(string preSelectArticleNumber, int initMultiplier = 1)
        {
            DefineServices();
            RefreshInternal(preSelectArticleNumber, initMultiplier);
        }


        public ArticleChooserResult Result { get; private set; }

        /// <summary>
        /// If ServiceLocator.Current is null, the method returns without resolving anything and
        /// leaves both service fields null.
        /// </summary>
        private void DefineServices()
        {
            IServiceLocator serviceLocator = ServiceLocator.Current;
            if (serviceLocator == null)
            {
                return;
            }

            _localeAppComponent = serviceLocator.GetInstance<ILocaleAppComponent>();
            _productService = serviceLocator.GetInstance<IProductService>();
        }

        private IEnumerable<CatalogItem> FilterAsiSlaves(IEnumerable<CatalogItem> catalogItems)
        {
            return catalogItems.Where(catalogItem => catalogItem.ArticleType != "Accessory" && !IsFolderEmpty(catalogItem));
        }

        /// <summary>
        /// A folder counts as empty when the product service finds no child whose ArticleType is
        /// not Accessory; an item that is not a folder is never empty, and a null item throws.
        /// </summary>
        private bool IsFolderEmpty(CatalogItem catalogItem)
        {
            if (null == catalogItem)
            {
                throw new ArgumentNullException(nameof(catalogItem));
            }
            if (catalogItem.CatalogItemType != "Folder")
            {
                return false;
            }
            return !_productService.HasChildren(catalogItem, item => item.ArticleType != "Accessory");
        }

        private void RefreshInternal(string preSelectArticleNumber, int initMultiplier = 1)
        {
            const string triggerName = "AsiConfigurator.SlaveChooserPopup.Name";

            // The edit mode is Add when nothing is preselected and ChangeMLFB otherwise; the
            // multiplier requested for each item starts at initMultiplier, with a minimum of 1.
            CatalogResult result = CatalogPresenterFactory.GetCatalogPresenter(new CatalogMetaInfos
            {
                RootItem = new CatalogItem("AsInterface", _productService.GetText("AsInterface", _localeAppComponent.CurrentCulture), null, "DeviceType", null)
                {
                    Source = "AsInterface",
                    Position = "0"
                },
                PreSelectItem = preSelectArticleNumber,
                EditMode = string.IsNullOrEmpty(preSelectArticleNumber) ? EditModes.Add : EditModes.ChangeMLFB,
                WithAccessories = true,
                BusinessFilter = FilterAsiSlaves,
                UseBusinessInformation = false,
                RequestMultiplier = catalogItem => new Multiplier(ValueWithUnit.Create(initMultiplier, Unit.Number))
                {
                    Min = 1
                }
            }).ShowPopup(triggerName, null);

            // Result is cleared before the check, so any path without an article number leaves it
            // null.
            Result = null;
            string mlfb = result?.FinalCatalogItem?.Mlfb;
            if (string.IsNullOrEmpty(mlfb))
            {
                return;
            }
            // Accessory article numbers that are null or empty are dropped, and the chosen
            // multiplier value is converted to an int.
            Result = new ArticleChooserResult(mlfb, result.Accessories.Select(accessory => accessory.Mlfb).Where(accessoryMlfb => !string.IsNullOrEmpty(accessoryMlfb)).ToList(), result.Multiplier.Value.AsInt());
        }
    }
}
