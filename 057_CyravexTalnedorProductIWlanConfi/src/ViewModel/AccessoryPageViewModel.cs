/*
 * Shows the accessory articles picked for the configuration and lets the user add or remove them.
 * A row counts as a chosen accessory when its count is above zero, in any of the cable, plug,
 * power supply, Rcoax accessory or small part lists. Adding opens a modal catalog rooted at the
 * "Accessories" entry of the IWLAN catalog. The picked item's Mlfb is matched to a list row
 * through GetOptionToChange, and the entered count is added to that row. Removing sets the matched
 * row's count to zero. Both paths raise Accessories and HasArticles afterwards, because those are
 * recomputed on each read.
 */
namespace Cyravex.Talnedor.Product.IWlanConfigurator.ViewModel
{
    using Microsoft.Practices.Prism.Commands;

    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern;
    using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ValueObjects;
    using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ViewModels;
    using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.Views.Popups;
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
    using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
    using Cyravex.Talnedor.Product.IWlanConfigurator.Model;
    using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator;
    using Cyravex.Units;
    using Cyravex.Windows.Prism.Popup;

    /// <summary>
    /// ViewModel for <see cref="AccessoryPage"/>.
    /// </summary>
    public class AccessoryPageViewModel : IwlanPageViewModelBase
    {
        #region member variable

        /// <summary>
        /// Supplies the ProductService, Logger and PopupService used by the add flow.
        /// </summary>
        private readonly ServiceWrapper _serviceWrapper;

        #endregion

        #region construction and destruction

        public AccessoryPageViewModel(IUserSelectionConfiguratorCore core, ServiceWrapper serviceWrapper)
            : base(core, core.GetPage("AccessoryPage"), "IwlanConfigurator")
        {
            this._serviceWrapper = serviceWrapper;
            this.CompositionModel.Visible = true;
            // Both commands always report that they can execute, so nothing here ever needs
            // RaiseCanExecuteChanged.
            this.OpenAccessoryChooserPopupCommand = new DelegateCommand(this.OnOpenAccessoryChooserPopupExecute, () => true);
            this.RemoveAccessoryCommand = new DelegateCommand<TextOptionViewModel>(this.OnRemoveAccessoryCommandExecute, item => true);
        }

        #endregion

        #region properties

        /// <summary>
        /// Get the accessories.
        /// </summary>
        public List<ArticleRowViewModel> Accessories => this.CableList.ArticleRows
                                                        .OfType<ArticleRowViewModel>()
                                                        .Where(art => art.ArticleCountOption.SelectedValue > 0)
                                                        .Concat(
                                                               this.PlugsList.ArticleRows
                                                                   .OfType<ArticleRowViewModel>()
                                                                   .Where(art => art.ArticleCountOption.SelectedValue > 0))
                                                        .Concat(
                                                               this.PowerSupplyList.ArticleRows
                                                                   .OfType<ArticleRowViewModel>()
                                                                   .Where(art => art.ArticleCountOption.SelectedValue > 0))
                                                        .Concat(
                                                               this.RcoaxAccessoryList.ArticleRows
                                                                   .OfType<ArticleRowViewModel>()
                                                                   .Where(art => art.ArticleCountOption.SelectedValue > 0))
                                                        .Concat(
                                                               this.SmallPartList.ArticleRows
                                                                   .OfType<ArticleRowViewModel>()
                                                                   .Where(art => art.ArticleCountOption.SelectedValue > 0))
                                                        .ToList();

        /// <summary>
        /// Gets or sets cable list
        /// </summary>
        [ArticleListOption("CableList")]
        public ArticleListViewModel CableList { get; set; }

        /// <summary>
        /// Get a value indicating whether some articles are selected.
        /// </summary>
        public bool HasArticles => this.Accessories.Any();

        /// <summary>
        /// gets or sets the OpenAccessoryChooserPopupCommand
        /// </summary>
        public DelegateCommand OpenAccessoryChooserPopupCommand { get; set; }

        /// <summary>
        /// Gets or sets the PlugsList.
        /// </summary>
        [ArticleListOption("PlugsList")]
        public ArticleListViewModel PlugsList { get; set; }

        /// <summary>
        /// Gets or sets the PowerSupplyList.
        /// </summary>
        [ArticleListOption("PowerSupplyList")]
        public ArticleListViewModel PowerSupplyList { get; set; }

        /// <summary>
        /// Gets or sets the RcoaxAccessoryList.
        /// </summary>
        [ArticleListOption("RcoaxAccessoryList")]
        public ArticleListViewModel RcoaxAccessoryList { get; set; }

        /// <summary>
        /// Gets or sets the RemoveAccessoryCommand.
        /// </summary>
        public DelegateCommand<TextOptionViewModel> RemoveAccessoryCommand { get; set; }

        /// <summary>
        /// Gets or sets the small part list.
        /// </summary>
        [ArticleListOption("SmallPartList")]
        public ArticleListViewModel SmallPartList { get; set; }
        #endregion

        #region others

        /// <summary>
        /// Returns the first row whose selected Mlfb equals the argument, searching in a fixed
        /// order: cables, power supplies, plugs, small parts, Rcoax accessories. This order differs
        /// from the one Accessories uses. If the same Mlfb sits in two lists, the earlier list
        /// wins. The result is null when no list holds it. Adding, removing and the catalog's
        /// multiplier callback all use this lookup.
        /// </summary>
        private ArticleRowViewModel GetOptionToChange(string mlfb)
        {
            var optionToChange = this.CableList.ArticleRows.OfType<ArticleRowViewModel>().FirstOrDefault(art => art.ArticleMlfbOption.SelectedValue == mlfb);

            if (optionToChange != null)
            {
                return optionToChange;
            }

            optionToChange = this.PowerSupplyList.ArticleRows.OfType<ArticleRowViewModel>().FirstOrDefault(art => art.ArticleMlfbOption.SelectedValue == mlfb);
            if (optionToChange != null)
            {
                return optionToChange;
            }

            optionToChange = this.PlugsList.ArticleRows.OfType<ArticleRowViewModel>().FirstOrDefault(art => art.ArticleMlfbOption.SelectedValue == mlfb);
            if (optionToChange != null)
            {
                return optionToChange;
            }

            optionToChange = this.SmallPartList.ArticleRows.OfType<ArticleRowViewModel>().FirstOrDefault(art => art.ArticleMlfbOption.SelectedValue == mlfb);
            if (optionToChange != null)
            {
                return optionToChange;
            }

            optionToChange = this.RcoaxAccessoryList.ArticleRows
                                                    .OfType<ArticleRowViewModel>()
                                                    .FirstOrDefault(art => art.ArticleMlfbOption.SelectedValue == mlfb);
            return optionToChange;
        }

        private void OnOpenAccessoryChooserPopupExecute()
        {
            // Builds a folder item at position "0" as the parent for loading the IWLAN catalog;
            // its child with Id "Accessories" becomes the popup's root.
            var containerItem = new CatalogItem("IWLAN", null, null, "Folder", null)
                                {
                                    Position = "0"
                                };

            var catalogItem = this._serviceWrapper.ProductService.GetCatalog("IWLAN", containerItem)
                                  .FirstOrDefault(item => item.Id == "Accessories");

            // If the catalog has no "Accessories" entry, no popup opens and nothing changes.
            if (catalogItem == null)
            {
                return;
            }

            // Detaches the entry from its loaded parent so the presenter receives it as a
            // parentless root item.
            catalogItem.ParentCatalogItem = null;
            ICatalogPresenter catalogPresenter;
            try
            {
                // The presenter shows a count input field and includes accessories. It asks
                // OnRequestCatalogMultiplier for each item's starting count.
                catalogPresenter = CatalogPresenterFactory.GetCatalogPresenter(
                                                                               new CatalogMetaInfos
                                                                               {
                                                                                   NavigationBar = CatalogConstants.NavigationBars.Standard,
                                                                                   RootItem = catalogItem,
                                                                                   PreSelectItem = null,
                                                                                   WithAccessories = true,
                                                                                   EditMode = CatalogConstants.EditModes.ShowCountInputField,
                                                                                   RequestMultiplier = this.OnRequestCatalogMultiplier
                                                                               });
            }
            catch (Exception ex)
            {
                // Logs a wrapping exception for context, then rethrows the original with its stack
                // intact; no popup is shown.
                this._serviceWrapper.Logger.Error(new IwlanConfiguratorException("Generate catalog presenter failed. Look at inner exception", ex), this);
                throw;
            }

            var popupServiceViewModel = new PopupServiceWrapperViewModel("IwlanConfigurator.AntennaChooser", catalogPresenter);
            var result = this._serviceWrapper.PopupService.ShowModal<CatalogPopup>(popupServiceViewModel);

            // On cancel or a missing result, the presenter is disposed and the lists stay
            // untouched. Each later return also disposes it.
            if (result == null || result.ResultState != PopupCloseStates.Ok)
            {
                catalogPresenter.Dispose();
                return;
            }

            // FinalCatalogItem may be null, giving a null Mlfb that GetOptionToChange matches only
            // against rows whose Mlfb is itself null.
            var mlfb = popupServiceViewModel.CatalogResult.FinalCatalogItem?.Mlfb;
            var optionToChange = this.GetOptionToChange(mlfb);

            if (optionToChange == null)
            {
                catalogPresenter.Dispose();
                return;
            }

            var option = optionToChange.ArticleCountOption;
            // The entered count is added to the existing one rather than replacing it: a row at 2
            // with 3 entered ends at 5.
            option.SelectedValue = option.SelectedValue + popupServiceViewModel.CatalogResult.Multiplier?.Value.AsInt();
            // Accessories is a computed list, so the view only sees the new or grown row after
            // this notification.
            this.RaisePropertyChanged(() => this.Accessories);
            this.RaisePropertyChanged(() => this.HasArticles);
            catalogPresenter.Dispose();
        }

        private void OnRemoveAccessoryCommandExecute(TextOptionViewModel textOptionViewModel)
        {
            // The bound text option's selected value is taken as the article's Mlfb.
            var optionToChange = this.GetOptionToChange(textOptionViewModel.SelectedValue);
            if (optionToChange == null)
            {
                return;
            }

            // A count of zero takes the row out of Accessories, since that list keeps only counts
            // above zero. Removing the last one turns HasArticles false.
            optionToChange.ArticleCountOption.SelectedValue = 0;
            this.RaisePropertyChanged(() => this.Accessories);
            this.RaisePropertyChanged(() => this.HasArticles);
        }

        /// <summary>
        /// Request the multiplier for a given <see cref="CatalogItem"/>.
        /// </summary>
        /// <param name="item">item to get multiplier for</param>
        /// <returns>the multiplier</returns>
        private Multiplier OnRequestCatalogMultiplier(CatalogItem item)
        {
            if (null == item)
            {
                throw new ArgumentNullException(nameof(item));
            }

            // Catalog entries without an Mlfb, such as folders, get no multiplier.
            if (string.IsNullOrEmpty(item.Mlfb))
            {
                return null;
            }

            // Only articles that exist as a row in one of the five lists get a multiplier, so only
            // those can be counted for adding.
            var optionToChange = this.GetOptionToChange(item.Mlfb);
            if (optionToChange == null)
            {
                return null;
            }

            // Starts the count input at 1 with a minimum of 1, in plain number units, so any
            // confirmed add raises a row's count by at least one.
            return new Multiplier(ValueWithUnit.Create(1d, Unit.Number))
                   {
                       Min = 1d
                   };
        }

        #endregion
    }
}
