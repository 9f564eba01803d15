/*
 * Presents accessory choices for one target slot of the configured device and decides, for each
 * candidate article, whether it is hidden. CreateChooseModuleModel passes IsHidden to
 * ChooseModuleModel, together with the main module's MLFB and the optional accessory group id.
 * IsHidden runs its checks in order. A main module must exist, and the accessory must match the
 * main module's combined accessory regex, fit an allowed slot and conflict with no accessory in
 * another visible slot. Only then does it compare voltage type and the DC, AC 50 Hz and AC 60 Hz
 * ranges read through GetRange.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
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
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.SiriusConfigurator.Core;
using Cyravex.Units;
using Cyravex.Windows.Prism.Popup;

namespace Cyravex.Talnedor.Product.SiriusConfigurator.Configurator.ViewModels
{
  public class ChooseAccessoryViewModel : ChooseModuleViewModel
  {
    /// <summary>
    /// IsHidden compares these by equality against the voltage-type property of both articles. A
    /// main module of one type with an accessory of the other type hides the accessory.
    /// </summary>
    private static readonly ValueWithUnit VoltageTypeAc = ValueWithUnit.Create("AC", Unit.String);
    private static readonly ValueWithUnit VoltageTypeDc = ValueWithUnit.Create("DC", Unit.String);
    private const string VoltageTypeKey = "PMD_AAE082_001_000";

    /// <summary>
    /// Each Dc/Ac50Hz/Ac60Hz trio is passed to GetRange as its exact, min and max property ids. The
    /// accessory set and the main-module set are read from different articles and compared kind by
    /// kind.
    /// </summary>
    private const string AccessoryVoltageDcKey = "PMD_AAG727_001_000";
    private const string AccessoryVoltageDcMinKey = "PMD_AAG803_001_000";
    private const string AccessoryVoltageDcMaxKey = "PMD_AAG858_001_000";
    private const string AccessoryVoltageAc50HzKey = "PMD_AAH923_001_000";
    private const string AccessoryVoltageAc50HzMinKey = "PMD_AAH693_001_000";
    private const string AccessoryVoltageAc50HzMaxKey = "PMD_AAH812_001_000";
    private const string AccessoryVoltageAc60HzKey = "PMD_AAH838_001_000";
    private const string AccessoryVoltageAc60HzMinKey = "PMD_AAH928_001_000";
    private const string AccessoryVoltageAc60HzMaxKey = "PMD_AAH694_001_000";

    private const string MainModuleVoltageDcKey = "PMD_AAE901_001_000";
    private const string MainModuleVoltageDcMinKey = "PMD_AAG711_001_000";
    private const string MainModuleVoltageDcMaxKey = "PMD_AAH319_001_000";
    private const string MainModuleVoltageAc50HzKey = "PMD_ABX887_001_000";
    private const string MainModuleVoltageAc50HzMinKey = "PMD_AAH974_001_000";
    private const string MainModuleVoltageAc50HzMaxKey = "PMD_AAH731_001_000";
    private const string MainModuleVoltageAc60HzKey = "PMD_ABX888_001_000";
    private const string MainModuleVoltageAc60HzMinKey = "PMD_AAH724_001_000";
    private const string MainModuleVoltageAc60HzMaxKey = "PMD_AAH797_001_000";

    /// <summary>
    /// Passed unchanged to ChooseModuleModel. It is null when the constructor argument is omitted.
    /// </summary>
    private readonly string _accessoryGroupId;

    public ChooseAccessoryViewModel(IUserSelectionConfiguratorCore core, IConfigurationWizardService configurationWizardService, IBaseProductService productService, UserSelectionConfiguratorComposition targetSlot, IPopupService popupService, string accessoryGroupId = null)
      : base(core, configurationWizardService, productService, targetSlot, popupService)
    {
      _accessoryGroupId = accessoryGroupId;
    }

    public override string TitleTextId
    {
      get { return "AccessorySelectionTitle"; }
    }

    public override ChooseModuleModel CreateChooseModuleModel()
    {
      // GetValueOrDefault(null) yields a null MLFB when no main module is selected. In that case
      // IsHidden hides every option anyway.
      string mainArticleMlfb = StructureHelper.GetMainModuleMlfbOption(this.Core.Model).GetValueOrDefault(null);
      IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> positionKeys = GetGraphPathValues();

      return new ChooseModuleModel(
        this.Core.GetCurrentDevice(),
        positionKeys,
        "AccessorySelection",
        IsHidden,
        _accessoryGroupId,
        mainArticleMlfb);
    }

    /// <summary>
    /// Builds the set of slot type names that the currently visible options can occupy, then keeps
    /// only the model's accessory slots whose slot name is in that set. Each option value needs an
    /// Article edge target, because First() throws otherwise. The result is a lazy query and is
    /// re-evaluated on every enumeration.
    /// </summary>
    public IEnumerable<UserSelectionConfiguratorComposition> GetAllowedSlots()
    {
      IEnumerable<Business.ProductDefinition.Model.Article.Article> accessoryOptions = ArticleOption.VisibleOptionValues.Cast<ArticleOptionValueViewModel>()
        .Select(aov => aov.OptionValue.Edges.Select(e => e.Target).OfType<Business.ProductDefinition.Model.Article.Article>().First());

      // The HashSet drops duplicate names when several accessories share a slot type, and it makes
      // the Contains lookup below constant-time.
      HashSet<string> slotNames = new HashSet<string>(accessoryOptions.SelectMany(a => SlotTypeHelper.GetSlotTypes(Model.Core.Graph, a).Select(s => s.Name)));


      IEnumerable<UserSelectionConfiguratorComposition> accessorySlots = StructureHelper.GetAccessorySlots(this.Core.Model)
        .Where(accessorySlot => slotNames.Contains(StructureHelper.GetSlotName(this.Core.Model, accessorySlot)));

      return accessorySlots;
    }

    /// <summary>
    /// Reads a voltage as a range. An exact value gives a one-point range, so exact 24 becomes
    /// 24..24. Otherwise min and max are used, but only if both exist. If neither form is complete,
    /// both ends are null numbers, which AreRangesDefined treats as undefined, so the comparison is
    /// skipped.
    /// </summary>
    private Range<ValueWithUnit> GetRange(string mlfb, string exactKey, string minKey, string maxKey)
    {
      ValueWithUnit exactValue = ProductService.GetPropertyValueById(mlfb, exactKey);
      if (!exactValue.IsNull)
        return new Range<ValueWithUnit>(exactValue, exactValue);

      ValueWithUnit min = ProductService.GetPropertyValueById(mlfb, minKey);
      ValueWithUnit max = ProductService.GetPropertyValueById(mlfb, maxKey);
      if (!min.IsNull && !max.IsNull)
        return new Range<ValueWithUnit>(min, max);

      var nullRange = ValueWithUnit.CreateNull(Unit.Number);
      return new Range<ValueWithUnit>(nullRange, nullRange);
    }

    /// <summary>
    /// Accessories whose MLFB matches this pattern skip every voltage check in IsHidden. They are
    /// shown once the slot and conflict checks pass.
    /// </summary>
    private static readonly Regex NotFilteredArticlesRegex = new Regex("^3RH2924-1GP11$|^3RH2914-.GP11$");

    private static bool AreRangesDefined(Range<ValueWithUnit> range1, Range<ValueWithUnit> range2)
    {
      return !range1.Min.IsNull && !range1.Max.IsNull && !range2.Min.IsNull && !range2.Max.IsNull;
    }

    /// <summary>
    /// Inclusive overlap test, so ranges that touch at one end count as overlapping. Example:
    /// accessory 110..110 against main 20.4..28.8 gives 110 &gt; 28.8, so there is no overlap.
    /// Accessory 24..24 lies inside and overlaps.
    /// </summary>
    private static bool HasOverlap(Range<ValueWithUnit> range1, Range<ValueWithUnit> range2)
    {
      return !(range1.Min > range2.Max) && !(range1.Max < range2.Min);
    }

    /// <summary>
    /// Returns true to hide the option. Structural checks come first and the voltage property
    /// lookups come last, so each early return avoids the later service calls.
    /// </summary>
    private bool IsHidden(IProductDefinitionGraph graph, ArticleOptionValue articleOptionValue)
    {
      var mainModuleMlfbOption = StructureHelper.GetMainModuleMlfbOption(this.Core.Model);

      if (!mainModuleMlfbOption.HasValue)
        return true;

      string mainArticleMlfb = mainModuleMlfbOption.Value;
      string accessoryArticleMlfb = articleOptionValue.Edges.Select(e => e.Target).OfType<Business.ProductDefinition.Model.Article.Article>().First().Mlfb;

      if (!ArticleFilterData.GetCombinedAccessoryRegex(graph, mainArticleMlfb).IsMatch(accessoryArticleMlfb))
        return true;

      List<string> allowedSlots = GetAllowedSlots(graph).ToList();

      if (!SlotTypeHelper.IsAllowed(graph, allowedSlots, articleOptionValue))
        return true;

      // With exactly one allowed slot, the pair of main and accessory MLFBs is also checked
      // against that slot.
      if (allowedSlots.Count == 1 && !SlotTypeHelper.IsAllowed(graph, allowedSlots.First(), accessoryArticleMlfb, mainArticleMlfb))
        return true;

      // Collects the MLFBs of accessories already placed in other visible slots. The target slot
      // is excluded, so the accessory being replaced there does not count as a conflict with its
      // own replacement.
      var assignedAccessoryMlfbs = StructureHelper.GetAccessorySlots(this.Core.Model).Except(this.TargetSlot.Yield())
                                                   .Where(s => s.Visible)
                                                   .Select(s => StructureHelper.GetMlfbOption(this.Core.Model, s))
                                                   .Where(s => s.HasValue)
                                                   .Select(s => s.Value);


      var conflicts = ConflictingAccessoryHelper.GetConflictingAccessoriesRegex(accessoryArticleMlfb);
      if (assignedAccessoryMlfbs.Any(mlfb => conflicts.IsMatch(mlfb)))
        return true;

      if (NotFilteredArticlesRegex.IsMatch(accessoryArticleMlfb))
        return false;

      
      
      ValueWithUnit voltageTypeMainModule = ProductService.GetPropertyValueById(mainArticleMlfb, VoltageTypeKey);
      ValueWithUnit voltageTypeAccessory = ProductService.GetPropertyValueById(accessoryArticleMlfb, VoltageTypeKey);

      // If either side has no voltage type, there is nothing to compare. The option stays visible
      // and the range checks are never reached.
      if (voltageTypeMainModule.IsNull || voltageTypeAccessory.IsNull)
        return false;

      // A plain AC/DC mismatch in either direction hides the accessory before any range is read.
      if (voltageTypeMainModule == VoltageTypeDc && voltageTypeAccessory == VoltageTypeAc)
        return true;

      if (voltageTypeMainModule == VoltageTypeAc && voltageTypeAccessory == VoltageTypeDc)
        return true;

      

      
      // Each of the three voltage kinds hides the accessory only when both sides define a range
      // and the two ranges do not overlap. A kind that is missing on either side is ignored.
      Range<ValueWithUnit> mainModuleVoltageDc = GetRange(mainArticleMlfb, MainModuleVoltageDcKey, MainModuleVoltageDcMinKey, MainModuleVoltageDcMaxKey);
      Range<ValueWithUnit> accessoryVoltageDc = GetRange(accessoryArticleMlfb, AccessoryVoltageDcKey, AccessoryVoltageDcMinKey, AccessoryVoltageDcMaxKey);

      if (AreRangesDefined(accessoryVoltageDc, mainModuleVoltageDc) && !HasOverlap(accessoryVoltageDc, mainModuleVoltageDc))
        return true;

      
      Range<ValueWithUnit> mainModuleVoltageAc50Hz = GetRange(mainArticleMlfb, MainModuleVoltageAc50HzKey, MainModuleVoltageAc50HzMinKey, MainModuleVoltageAc50HzMaxKey);
      Range<ValueWithUnit> accessoryVoltageAc50Hz = GetRange(accessoryArticleMlfb, AccessoryVoltageAc50HzKey, AccessoryVoltageAc50HzMinKey, AccessoryVoltageAc50HzMaxKey);

      if (AreRangesDefined(accessoryVoltageAc50Hz, mainModuleVoltageAc50Hz) && !HasOverlap(accessoryVoltageAc50Hz, mainModuleVoltageAc50Hz))
        return true;

      
      Range<ValueWithUnit> mainModuleVoltageAc60Hz = GetRange(mainArticleMlfb, MainModuleVoltageAc60HzKey, MainModuleVoltageAc60HzMinKey, MainModuleVoltageAc60HzMaxKey);
      Range<ValueWithUnit> accessoryVoltageAc60Hz = GetRange(accessoryArticleMlfb, AccessoryVoltageAc60HzKey, AccessoryVoltageAc60HzMinKey, AccessoryVoltageAc60HzMaxKey);

      if (AreRangesDefined(accessoryVoltageAc60Hz, mainModuleVoltageAc60Hz) && !HasOverlap(accessoryVoltageAc60Hz, mainModuleVoltageAc60Hz))
        return true;

      return false;
    }

    /// <summary>
    /// After the base refresh, the model's default selection is taken from the main module property
    /// "Anschlussart".
    /// </summary>
    public override void Refresh()
    {
      base.Refresh();

      this.Model.SetDefaultSelectionFromMainModuleProperty("Anschlussart");
    }
  }
}
