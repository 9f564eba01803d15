/*
 * Offers auxiliary-switch accessories for a given main article, using contact counts supplied by
 * the caller. CreateChooseModuleModel picks an accessory group id from the device type and passes
 * IsHidden on. IsHidden hides articles with one fixed MLFB prefix and articles outside the main
 * article's combined accessory regex. It also hides articles whose openers, added to the main
 * article's openers, would exceed its MaxAllowedOpeners value. Refresh writes the closer, opener
 * and switcher counts into the model's contact fields before it sets the default selection.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Services;
using Cyravex.Business.ProductDefinition.Helper;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Business.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections;
using Cyravex.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Product.SiriusConfigurator.ConfigurationWizard.ViewModels;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Product.SiriusConfigurator.Core;
using Cyravex.Units;
using Cyravex.Windows.Prism.Popup;

namespace Cyravex.Talnedor.Product.SiriusConfigurator.Configurator.ViewModels
{
  public class ChooseAuxiliarySwitchViewModel : ChooseModuleViewModel
  {
    private readonly int _closers;
    private readonly string _mainArticleMlfb;
    private readonly int _openers;
    private readonly int _switchers;

    /// <summary>
    /// No target slot is passed to the base, which gets null. The main MLFB is fixed at
    /// construction rather than read from the model.
    /// </summary>
    public ChooseAuxiliarySwitchViewModel(IUserSelectionConfiguratorCore core, IConfigurationWizardService configurationWizardService, IBaseProductService productService, IPopupService popupService, string mainArticleMlfb, int closers, int openers, int switchers)
      : base(core, configurationWizardService, productService, null, popupService)
    {
      _mainArticleMlfb = mainArticleMlfb;
      _closers = closers;
      _openers = openers;
      _switchers = switchers;
    }

    public override string TitleTextId
    {
      get { return "AuxiliarySwitchSelectionTitle"; }
    }

    /// <summary>
    /// Rebuilds the value from its string form with Unit.Number, so IsHidden can add and compare
    /// opener counts numerically.
    /// </summary>
    private static ValueWithUnit ConvertToNumber(ValueWithUnit valueWithUnit)
    {
      return ValueWithUnit.Create(valueWithUnit.AsString(null, false), Unit.Number);
    }

    public override ChooseModuleModel CreateChooseModuleModel()
    {
      IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> positionKeys = GetGraphPathValues();
      Device device = this.Core.GetCurrentDevice();
      string accessoryGroup = GetAccessoryGroupId(device);

      return new ChooseModuleModel(
        device,
        positionKeys,
        "AccessorySelection",
        IsHidden,
        accessoryGroup,
        _mainArticleMlfb);
    }

    /// <summary>
    /// Only the Contactor and MotorStarterProtector device types map to a group id. Any other type
    /// yields null.
    /// </summary>
    private string GetAccessoryGroupId(Device device)
    {
      if (device.DeviceTypeId == "Contactor")
        return "coIYkvN5rGakeak2";

      if (device.DeviceTypeId == "MotorStarterProtector")
        return "kNpmzS5fqLaWuHUh";

      return null;
    }

    private ValueWithUnit GetOpeners(string mlfb)
    {
      return ConvertToNumber(ProductService.GetPropertyValueById(mlfb, "PMD_ABP094_001_000"));
    }

    private bool IsHidden(IProductDefinitionGraph graph, ArticleOptionValue articleOptionValue)
    {
      Business.ProductDefinition.Model.Article.Article accessoryArticle = articleOptionValue.Edges.Select(e => e.Target).OfType<Business.ProductDefinition.Model.Article.Article>().First();

      if (accessoryArticle.Mlfb.StartsWith("3RV2921"))
        return true;

      if (!AccessoryMatrixHelper.MatchesMlfb(AccessoryMatrixHelper.GetCombinedAccessoryRegex(graph, _mainArticleMlfb), articleOptionValue))
        return true;

      // Checked only if the main article defines the property. Example: main 1 opener plus
      // accessory 2 openers against a maximum of 2 gives 3 > 2, so the accessory is hidden.
      ValueWithUnit maxAllowedOpeners = ProductService.GetPropertyValueById(_mainArticleMlfb, "MaxAllowedOpeners", false);
      if (!maxAllowedOpeners.IsNull && GetOpeners(_mainArticleMlfb) + GetOpeners(accessoryArticle.Mlfb) > maxAllowedOpeners)
        return true;

      return false;
    }

    public override void Refresh()
    {
      base.Refresh();

      // Each contact field is written only when the model has it, and the counts are stored as
      // double.
      if (null != this.Model.NumberNoContacts)
        this.Model.Core.SetValue<double>(this.Model.NumberNoContacts, _closers);
      if (null != this.Model.NumberNcContacts)
        this.Model.Core.SetValue<double>(this.Model.NumberNcContacts, _openers);
      if (null != this.Model.NumberSwitchers)
        this.Model.Core.SetValue<double>(this.Model.NumberSwitchers, _switchers);

      this.Model.SetDefaultSelectionFromMainModuleProperty("Anschlussart");
    }
  }
}
