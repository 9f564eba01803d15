/*
 * Offers accessories that are not bound to a slot, so a null target slot is passed to the base.
 * IsHidden shows an option only when three conditions hold: a main module is selected, the option
 * matches the main module's combined accessory regex, and SlotTypeHelper classes it as a loose
 * accessory. CreateChooseModuleModel passes IsHidden on with no accessory group id.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Services;
using Cyravex.Business.ProductDefinition.Helper;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Business.Services;
using Cyravex.Collections;

using Cyravex.Talnedor.Product.SiriusConfigurator.ConfigurationWizard.ViewModels;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;

using Cyravex.Talnedor.Product.SiriusConfigurator.Core;
using Cyravex.Windows.Prism.Popup;

namespace Cyravex.Talnedor.Product.SiriusConfigurator.Configurator.ViewModels
{
  public class ChooseLooseAccessoryViewModel : ChooseModuleViewModel
  {
    public ChooseLooseAccessoryViewModel(IUserSelectionConfiguratorCore core, IConfigurationWizardService configurationWizardService, IBaseProductService productService, IPopupService popupService)
      : base(core, configurationWizardService, productService, null, popupService)
    {
    }

    public override string TitleTextId
    {
      get { return "LooseAccessorySelectionTitle"; }
    }

    /// <summary>
    /// Checks every option value, not only the visible ones, so the main-module and regex filters
    /// of IsHidden play no part here. Returns false while no article option exists.
    /// </summary>
    public bool HasAnyLooseAccessories()
    {
      if (ArticleOption == null)
        return false;

      return ArticleOption.OptionValues.Any(a => SlotTypeHelper.IsLooseAccessory(this.Model.Core.Graph, (ArticleOptionValue)a.OptionValue));
    }

    private bool IsHidden(IProductDefinitionGraph graph, ArticleOptionValue articleOptionValue)
    {
      var mainModuleMlfbOption = StructureHelper.GetMainModuleMlfbOption(this.Core.Model);

      if (!mainModuleMlfbOption.HasValue)
        return true;

      string mainArticleMlfb = mainModuleMlfbOption.Value;

      // The regex filter runs before the loose-accessory test, and both must pass for the option
      // to stay visible.
      if (!AccessoryMatrixHelper.MatchesMlfb(ArticleFilterData.GetCombinedAccessoryRegex(graph, mainArticleMlfb), articleOptionValue))
        return true;

      return !SlotTypeHelper.IsLooseAccessory(graph, articleOptionValue);
    }

    public override ChooseModuleModel CreateChooseModuleModel()
    {
      string mainArticleMlfb = StructureHelper.GetMainModuleMlfbOption(this.Core.Model).GetValueOrDefault(null);
      var positionKeys = GetGraphPathValues();

      return new ChooseModuleModel(
        this.Core.GetCurrentDevice(),
        positionKeys,
        "AccessorySelection",
        IsHidden,
        null,
        mainArticleMlfb);
    }
  }
}
