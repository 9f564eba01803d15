/*
 * Handles choosing the article for the main module slot, building on the shared module chooser.
 * Refresh finds the NoContacts, NcContacts and Switchers number options among the base options,
 * and Finish uses them to work out how many of each the chosen article still lacks. When the model
 * needs an auxiliary switch, Finish shows a modal auxiliary switch chooser with those counts and
 * keeps its article data before completing the base step. Refresh has to run before Finish, or
 * those counts drop to zero.
 */
using System;
using System.Linq;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Base.Services;
using Cyravex.Business.Services;
using Cyravex.Talnedor.Product.SiriusConfigurator.Core;
using Cyravex.Talnedor.Product.SiriusConfigurator.ConfigurationWizard.ViewModels;
using Cyravex.Windows.Prism.Popup;
using Cyravex.Talnedor.Product.SiriusConfigurator.Configurator.Views;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Business.ProductDefinition.Helper;
using Cyravex.Collections.Generic;

namespace Cyravex.Talnedor.Product.SiriusConfigurator.Configurator.ViewModels
{
    public class ChooseMainModuleViewModel : ChooseModuleViewModel
    {
        /// <summary>
        /// The base class is given the main module slot, which is looked up from core.Model.
        /// </summary>
        public ChooseMainModuleViewModel(IUserSelectionConfiguratorCore core, IConfigurationWizardService configurationWizardService, IBaseProductService productService, IPopupService popupService)
            : base(core, configurationWizardService, productService, StructureHelper.GetMainModuleSlot(core.Model), popupService)
        {
        }

        /// <summary>
        /// Finish sets this from the auxiliary chooser even when that popup is closed with Back or
        /// Skip. If no auxiliary switch is needed, it keeps its earlier value.
        /// </summary>
        public ArticleSelectionData AccessoryData { get; private set; }

        public override string TitleTextId => "MainArticleSelectionTitle";

        public override ChooseModuleModel CreateChooseModuleModel()
        {
            var graphPathValues = GetGraphPathValues();

            // IsHidden never hides a value, so every option value on the graph path is offered.
            var model = new ChooseModuleModel(Core.GetCurrentDevice(), graphPathValues, "MainArticleSelection", IsHidden, null, null);
            return model;
        }

        protected override void Finish()
        {
            if (Model.NeedsAuxiliarySwitch)
            {
                var article = Model.GetSelectedArticle()?.Mlfb;
                var noContactsRequired = GetRequiredCount(article, NumberNoContactsOption, Model.MainModuleNoContactsPropertyKey);
                var ncContactsRequired = GetRequiredCount(article, NumberNcContactsOption, Model.MainModuleNcContactsPropertyKey);
                var switchersRequired = GetRequiredCount(article, NumberSwitchersOption, Model.MainModuleSwitchersPropertyKey);
                var viewModel = new ChooseAuxiliarySwitchViewModel(Core, ConfigurationWizardService, ProductService, PopupService, article, noContactsRequired, ncContactsRequired, switchersRequired);
                viewModel.Refresh();
                var result = PopupService.ShowModal<ChooseModuleView>(viewModel);
                AccessoryData = viewModel.MainArticleData;
                viewModel.Reset();
                // Back or Skip returns without calling base.Finish, so the main module step stays
                // open.
                if (result.ResultState == PopupCloseStates.Back || result.ResultState == PopupCloseStates.Skip)
                {
                    return;
                }

                base.Finish();
                return;
            }

            base.Finish();
        }

        /// <summary>
        /// The result is the selected value minus the article's own numeric value for the key, with
        /// a floor of zero. For example, 4 selected and 1 existing gives 3, and 1 selected and 2
        /// existing gives 0. A null option counts as 0 selected, and a null or empty key counts as
        /// 0 existing.
        /// </summary>
        public int GetRequiredCount(string mlfb, OptionNumberViewModel selectedNumber, string propertyKey)
        {
            var selectedCount = selectedNumber == null ? 0 : (int)(selectedNumber.Value);
            var existingCount = string.IsNullOrEmpty(propertyKey) ? 0 : UnitHelper.GetNumericValue(ProductService, propertyKey, mlfb);
            return Math.Max(0, selectedCount - existingCount);
        }

        private static bool IsHidden(IProductDefinitionGraph graph, ArticleOptionValue articleOptionValue)
        {
            return false;
        }

        public override void Refresh()
        {
            base.Refresh();
            // Options are matched by reference to the model's definitions. If nothing matches, the
            // property is left null.
            NumberNcContactsOption = Options.OfType<OptionNumberViewModel>().FirstOrDefault(option => (option.Option as OptionNumber) == Model.NumberNcContacts);
            NumberNoContactsOption = Options.OfType<OptionNumberViewModel>().FirstOrDefault(option => (option.Option as OptionNumber) == Model.NumberNoContacts);
            NumberSwitchersOption = Options.OfType<OptionNumberViewModel>().FirstOrDefault(option => (option.Option as OptionNumber) == Model.NumberSwitchers);
            NcContactsPropertyKey = Model.MainModuleNcContactsPropertyKey;
            NoContactsPropertyKey = Model.MainModuleNoContactsPropertyKey;
            SwitchersPropertyKey = Model.MainModuleSwitchersPropertyKey;
        }
    }
}
