/*
 * Gathers the injected catalog, text, locale, dialog and other services behind one object and adds
 * article queries built on the product service. The address-space methods pick a helper by
 * device-type string and return a null bit value for unknown families. FilterByAuxTerminal,
 * FilterByInfeed and FilterByTemperatureCapture prefer articles without the feature unless it is
 * required, and fall back to the ones that have it only when none lacks it. Article group members,
 * accessories per MLFB and the S7_1200 CPU slot position are computed on first request and cached.
 * The two dictionary caches are filled under a lock on the dictionary itself.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.Services;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting;
using Cyravex.Base.Windows.SelectionTool;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific;
using Cyravex.ComponentModel;
using Cyravex.Logging;
using Cyravex.SelectionTool.Business.Calculation.Controller;
using Cyravex.SelectionTool.Business.Calculation.IoSystems;
using Cyravex.ServiceLocation;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation
{
  public class ServiceWrapper
  {
    #region constructor

    /// <summary>
    /// Only stores each dependency. Nothing is checked or called here, so a null service fails only
    /// when a member that uses it runs.
    /// </summary>
    public ServiceWrapper(IProductService productService, ITextAppComponent textAppComponent, ILocaleAppComponent localeAppComponent, ISolutionGraph globalSolutionGraph,
      IAccessoryTypeService accessoryTypeService, ILogger logger, IConfigurationWizardService configurationWizardService, IMlfbSearchService mlfbSearchService,
      IIpcService ipcService, IStatisticsService statisticsService, IGroupService groupService, IProductApplicationService productApplicationService,
      IStateMachineClientBusiness stateMachineClientBusiness, IUserSelectionService userSelectionService, IChangeTrackingService changeTrackingService,
      ICommercialService commercialService, IInfoWaitingPopUpService infoWaitingPopUpService, IDialogService dialogService, IDeviceFactoryService deviceFactoryService)
    {
      GlobalSolutionGraph = globalSolutionGraph;
      AccessoryTypeService = accessoryTypeService;
      Logger = logger;
      ConfigurationWizardService = configurationWizardService;
      MlfbSearchService = mlfbSearchService;
      ProductService = productService;
      TextAppComponent = textAppComponent;
      LocaleAppComponent = localeAppComponent;
      IpcService = ipcService;
      StatisticsService = statisticsService;
      GroupService = groupService;
      ProductApplicationService = productApplicationService;
      StateMachineClientBusiness = stateMachineClientBusiness;
      UserSelectionService = userSelectionService;
      ChangeTrackingService = changeTrackingService;
      CommercialService = commercialService;
      InfoWaitingPopUpService = infoWaitingPopUpService;
      DialogService = dialogService;
      DeviceFactoryService = deviceFactoryService;
    }

    #endregion

    #region properties

    public IAccessoryTypeService AccessoryTypeService { get; private set; }
    public IChangeTrackingService ChangeTrackingService { get; private set; }
    public ICommercialService CommercialService { get; private set; }
    public IConfigurationWizardService ConfigurationWizardService { get; private set; }
    /// <summary>
    /// Read from the locale component on every access, so it follows culture changes made after
    /// construction.
    /// </summary>
    public CultureInfo CurrentCulture { get { return LocaleAppComponent.CurrentCulture; } }
    /// <summary>
    /// Unlike the other services this one has a public setter, so it can be replaced after
    /// construction.
    /// </summary>
    public IDeviceFactoryService DeviceFactoryService { get; set; }
    public IDialogService DialogService { get; private set; }
    public ISolutionGraph GlobalSolutionGraph { get; private set; }
    public IGroupService GroupService { get; private set; }
    public IInfoWaitingPopUpService InfoWaitingPopUpService { get; private set; }
    public IIpcService IpcService { get; }
    public ILocaleAppComponent LocaleAppComponent { get; private set; }
    public ILogger Logger { get; private set; }
    public IMlfbSearchService MlfbSearchService { get; private set; }
    public IProductApplicationService ProductApplicationService { get; private set; }
    public IProductService ProductService { get; private set; }

    /// <summary>
    /// The value -1 means "not computed". The first read takes the lowest-sorted S7_1200 CPU MLFB
    /// and caches the rack position of its first slot assignment. First() throws if the group or
    /// the slot list is empty. Nothing is cached in that case, so the next read tries again.
    /// </summary>
    public int S71200SlotPositionOfCpuSlot
    {
      get
      {
        if (_s71200SlotPositionOfCpuSlot == -1)
        {
          var cpuArticle = GetArticleGroupMembers("S7_1200", ArticleProperties.Values.ArticleGroup.CPU).First();
          _s71200SlotPositionOfCpuSlot = ProductService.GetSlotAssignment(cpuArticle).First().SlotPositionInRack;
        }

        return _s71200SlotPositionOfCpuSlot;
      }
    }

    public IStateMachineClientBusiness StateMachineClientBusiness { get; private set; }
    public IStatisticsService StatisticsService { get; }
    public ITextAppComponent TextAppComponent { get; }
    public IUserSelectionService UserSelectionService { get; private set; }

    #endregion

    #region methods

    /// <summary>
    /// S7_1200, S7_1500 and ET200_MP each have a dedicated analog input helper. ET200_SP uses its
    /// generic NormalModuleInput, the same call used for digital input. Any other string, including
    /// null, falls to default and yields a null value in bits.
    /// </summary>
    public ValueWithUnit CalculateAdressSpaceAnalogInput(Module module, string deviceType)
    {
      switch (deviceType)
      {
        case "S7_1200":
          return AddressSpaceHelperS71200.AnalogInput(ProductService, module);

        case "S7_1500":
          return AddressSpaceHelperS71500.AnalogInput(ProductService, module);

        case "ET200_MP":
          return AddressSpaceHelperEt200Mp.AnalogInput(ProductService, module);

        case "ET200_SP":
          return AddressSpaceHelperEt200Sp.NormalModuleInput(ProductService, module);

        default:
          return ValueWithUnit.CreateNull(Unit.Bit);
      }
    }

    /// <summary>
    /// Mirrors the analog input dispatch. ET200_SP again uses the generic NormalModuleOutput,
    /// shared with digital output.
    /// </summary>
    public ValueWithUnit CalculateAdressSpaceAnalogOutput(Module module, string deviceType)
    {
      switch (deviceType)
      {
        case "S7_1200":
          return AddressSpaceHelperS71200.AnalogOutput(ProductService, module);

        case "S7_1500":
          return AddressSpaceHelperS71500.AnalogOutput(ProductService, module);

        case "ET200_MP":
          return AddressSpaceHelperEt200Mp.AnalogOutput(ProductService, module);

        case "ET200_SP":
          return AddressSpaceHelperEt200Sp.NormalModuleOutput(ProductService, module);

        default:
          return ValueWithUnit.CreateNull(Unit.Bit);
      }
    }

    /// <summary>
    /// Same dispatch as the analog variant. For ET200_SP, digital and analog input give the same
    /// result because both call NormalModuleInput.
    /// </summary>
    public ValueWithUnit CalculateAdressSpaceDigitalInput(Module module, string deviceType)
    {
      switch (deviceType)
      {
        case "S7_1200":
          return AddressSpaceHelperS71200.DigitalInput(ProductService, module);

        case "S7_1500":
          return AddressSpaceHelperS71500.DigitalInput(ProductService, module);

        case "ET200_MP":
          return AddressSpaceHelperEt200Mp.DigitalInput(ProductService, module);

        case "ET200_SP":
          return AddressSpaceHelperEt200Sp.NormalModuleInput(ProductService, module);

        default:
          return ValueWithUnit.CreateNull(Unit.Bit);
      }
    }

    /// <summary>
    /// Same dispatch as the digital input variant, using the output helpers.
    /// </summary>
    public ValueWithUnit CalculateAdressSpaceDigitalOutput(Module module, string deviceType)
    {
      switch (deviceType)
      {
        case "S7_1200":
          return AddressSpaceHelperS71200.DigitalOutput(ProductService, module);

        case "S7_1500":
          return AddressSpaceHelperS71500.DigitalOutput(ProductService, module);

        case "ET200_MP":
          return AddressSpaceHelperEt200Mp.DigitalOutput(ProductService, module);

        case "ET200_SP":
          return AddressSpaceHelperEt200Sp.NormalModuleOutput(ProductService, module);

        default:
          return ValueWithUnit.CreateNull(Unit.Bit);
      }
    }

    /// <summary>
    /// The ET200_SP technology helper runs for every device type, and its result is dropped unless
    /// the type is ET200_SP. Other types get a null bit value, but an exception from the helper
    /// still reaches the caller.
    /// </summary>
    public ValueWithUnit CalculateAdressSpaceTechnologyInput(Module module, string deviceType)
    {
      var technologyModule = AddressSpaceHelperEt200Sp.TechnologyModuleInput(ProductService, module);

      return deviceType != "ET200_SP" ? ValueWithUnit.CreateNull(Unit.Bit) : technologyModule;
    }

    /// <summary>
    /// Same pattern as the input variant, except the null result for other device types takes its
    /// unit from the computed value rather than fixed bits.
    /// </summary>
    public ValueWithUnit CalculateAdressSpaceTechnologyOutput(Module module, string deviceType)
    {
      var technologyModule = AddressSpaceHelperEt200Sp.TechnologyModuleOutput(ProductService, module);

      return deviceType != "ET200_SP" ? ValueWithUnit.CreateNull(technologyModule.Unit) : technologyModule;
    }

    /// <summary>
    /// When NeedsAux says the module needs an auxiliary terminal, only base units with the
    /// AuxTerminal property set are returned, possibly none. Otherwise base units without it are
    /// preferred. Example: candidates A (aux) and B (no aux) with no aux needed give [B]. Given
    /// only [A], the method returns [A] rather than an empty result.
    /// </summary>
    public IEnumerable<string> FilterByAuxTerminal(IEnumerable<string> baseUnitMlfbs, string moduleMlfb, string connectionType)
    {
      var hasAux = NeedsAux(moduleMlfb, connectionType);
      // Materialized once because the list is enumerated up to twice below; an input that is
      // already a list is used as is.
      var baseUnits = baseUnitMlfbs as IList<string> ?? baseUnitMlfbs.ToList();
      // Deferred query: SupportsAuxTerminal runs only when the result is enumerated, and again on
      // each enumeration.
      var baseUnitsWithAux = baseUnits.Where(SupportsAuxTerminal);
      if (hasAux)
      {
        return baseUnitsWithAux;
      }

      // Materialized so the Any check and the returned sequence share one round of property reads.
      var baseUnitsWithoutAux = baseUnits.Where(mlfb => !SupportsAuxTerminal(mlfb)).ToList();
      if (!baseUnitsWithoutAux.Any())
      {
        return baseUnitsWithAux;
      }

      return baseUnitsWithoutAux;
    }

    /// <summary>
    /// Same preference rule as FilterByAuxTerminal, driven by the caller's flag. An article has
    /// infeed when its Einspeisung string property equals "Mit". If infeed is required the result
    /// can be empty; if not, articles with infeed are returned only when every candidate has it.
    /// </summary>
    public IEnumerable<string> FilterByInfeed(IEnumerable<string> mlfbs, bool needsInfeed)
    {
      var mlfbsList = mlfbs as IList<string> ?? mlfbs.ToList();
      var mlfbsWithInfeed = mlfbsList.Where(SupportsInfeed);
      if (needsInfeed)
      {
        return mlfbsWithInfeed;
      }

      var mlfbsWithoutInfeed = mlfbsList.Where(mlfb => !SupportsInfeed(mlfb)).ToList();
      if (!mlfbsWithoutInfeed.Any())
      {
        return mlfbsWithInfeed;
      }

      return mlfbsWithoutInfeed;
    }

    /// <summary>
    /// Keeps only motor starter base units, then requires an exact match on both flags: 24V through
    /// SupportsInfeed and 500V through the WithInfeed500V group. Example: 24V true and 500V false
    /// keep units with 24V infeed and without 500V. There is no fallback here, so the result can be
    /// empty.
    /// </summary>
    public IEnumerable<string> FilterByInfeedMotorstarter(IEnumerable<string> mlfbs, bool needsInfeed24V, bool needsInfeed500V)
    {
      var baseUnits = (mlfbs as IList<string> ?? mlfbs.ToList()).Where(mlfb => IsMemberOfArticleGroup(mlfb, ArticleProperties.Values.ArticleGroup.MotorStarterBaseUnit));

      if (needsInfeed24V && needsInfeed500V)
      {
        return baseUnits.Where(baseUnit => SupportsInfeed(baseUnit) && SupportsInfeed500V(baseUnit));
      }

      if (needsInfeed24V)
      {
        return baseUnits.Where(baseUnit => SupportsInfeed(baseUnit) && !SupportsInfeed500V(baseUnit));
      }

      if (needsInfeed500V)
      {
        return baseUnits.Where(baseUnit => !SupportsInfeed(baseUnit) && SupportsInfeed500V(baseUnit));
      }

      return baseUnits.Where(baseUnit => !SupportsInfeed(baseUnit) && !SupportsInfeed500V(baseUnit));
    }

    /// <summary>
    /// Same preference and fallback rule, applied to the boolean TemperatureCapture property.
    /// </summary>
    public IEnumerable<string> FilterByTemperatureCapture(IEnumerable<string> mlfbs, bool needsTemperatureCapture)
    {
      var mlfbsList = mlfbs as IList<string> ?? mlfbs.ToList();
      var mlfbsWithTemperatureCapture = mlfbsList.Where(SupportsTemperatureCapture);
      if (needsTemperatureCapture)
      {
        return mlfbsWithTemperatureCapture;
      }

      var mlfbsWithoutTemperatureCapture = mlfbsList.Where(mlfb => !SupportsTemperatureCapture(mlfb)).ToList();
      if (!mlfbsWithoutTemperatureCapture.Any())
      {
        return mlfbsWithTemperatureCapture;
      }

      return mlfbsWithoutTemperatureCapture;
    }

    /// <summary>
    /// Returns the ProductType of each device type the catalog assigns to the article.
    /// IsAssignedToDeviceType matches on Name instead.
    /// </summary>
    public IEnumerable<string> GetArticleDeviceTypes(string mlfb)
    {
      return ProductService.GetDeviceTypesForArticle(mlfb).Select(deviceType => deviceType.ProductType);
    }

    /// <summary>
    /// The cache key is the (device type, group) pair; Tuple compares by value, so equal strings
    /// hit the same entry. Lookup and fill both run inside the lock, so a concurrent caller for a
    /// missing key waits rather than querying again. Only active editions are fetched. Every caller
    /// gets the same cached List instance, so callers must not cast it back to a list and change
    /// it.
    /// </summary>
    public IEnumerable<string> GetArticleGroupMembers(string deviceType, string groupName)
    {
      var tuple = Tuple.Create(deviceType, groupName);
      lock (_articleGroupMembersCache)
      {
        if (_articleGroupMembersCache.ContainsKey(tuple))
        {
          return _articleGroupMembersCache[tuple];
        }

        var articleGroupMembersCacheitem = ProductService.GetArticleGroupMembers(deviceType, EditionsFilterMode.Active, groupName);

        // sortieren nach MLFB, SIPLUS-Artikel entfernen, SIPLUS-RIC-Artikel entfernen
        var articleGroupMembers = MlfbFilterHelper.ExceptSiplusRicArticles(ProductService,
            MlfbFilterHelper.ExceptForeignProduct(ProductService,
              MlfbFilterHelper.ExceptSiplus(ProductService, articleGroupMembersCacheitem)))
          .OrderBy(mlfb => mlfb)
          .ToList();
        // An empty list is cached too, so a group with no members is not queried again.
        _articleGroupMembersCache.Add(tuple, articleGroupMembers);
        return articleGroupMembers;
      }
    }

    /// <summary>
    /// Walks the catalog depth first from a synthetic root item via GetChildArticles. The result is
    /// lazy, so the catalog is queried only while it is enumerated, and again on each enumeration.
    /// </summary>
    public IEnumerable<string> GetArticlesInCatalog(string catalogId)
    {
      var rootItem = new CatalogItem(catalogId, string.Empty, null, null) { Position = "0" };
      return GetChildArticles(catalogId, rootItem).Select(p => p.Mlfb);
    }

    public string GetArticleType(string mlfb)
    {
      return ProductService.GetArticleType(mlfb);
    }

    /// <summary>
    /// Cached per MLFB under a lock. A valid reader yields accessory MLFBs sorted ascending. An
    /// invalid reader caches an empty sequence so it is not asked again. GetArticles runs once
    /// here, but the stored Select and OrderBy rerun on every enumeration, outside the lock. A null
    /// MLFB throws from the dictionary lookup.
    /// </summary>
    public IEnumerable<string> GetAvailableAccessories(string mlfb)
    {
      lock (_availableAccessoriesForMlfb)
      {
        if (_availableAccessoriesForMlfb.ContainsKey(mlfb))
        {
          return _availableAccessoriesForMlfb[mlfb];
        }

        var accTypeReader = AccessoryTypeService.GetAccessoryTypeReader(mlfb);
        if (accTypeReader.IsValid)
        {
          _availableAccessoriesForMlfb.Add(mlfb, accTypeReader.GetArticles().Select(acc => acc.Mlfb).OrderBy(accessoryMlfb => accessoryMlfb));
        }
        else
        {
          _availableAccessoriesForMlfb.Add(mlfb, Enumerable.Empty<string>());
        }

        return _availableAccessoriesForMlfb[mlfb];
      }
    }

    /// <summary>
    /// Reads one catalog property and converts it with AsBool. The double, int and string variants
    /// below differ only in the conversion, and HasProperty reports whether the value is null.
    /// </summary>
    public bool GetBoolPropertyValue(string mlfb, string propertyName)
    {
      return ProductService.GetArticlePropertyValue(mlfb, propertyName).AsBool();
    }

    /// <summary>
    /// Recursive iterator. Article items are yielded; any other item is expanded with one more
    /// GetCatalog call, so nesting depth sets how many iterators are stacked.
    /// </summary>
    private IEnumerable<CatalogItem> GetChildArticles(string catalogId, CatalogItem parentItem)
    {
      var catalogItems = ProductService.GetCatalog(catalogId, parentItem);
      foreach (var catalogItem in catalogItems)
      {
        if (catalogItem.IsArticle)
        {
          yield return catalogItem;
        }
        else
        {
          foreach (var childArticle in GetChildArticles(catalogId, catalogItem))
          {
            yield return childArticle;
          }
        }
      }
    }

    public double GetDoublePropertyValue(string mlfb, string propertyName)
    {
      return ProductService.GetArticlePropertyValue(mlfb, propertyName).AsDouble();
    }

    /// <summary>
    /// Gets the culture through the global service locator on each call, not through the injected
    /// LocaleAppComponent. It then returns the short text for the device type in that culture.
    /// </summary>
    public string GetDeviceTypeText(string deviceType)
    {
      var locale = ServiceLocator.Current.GetInstance<ILocaleAppComponent>().CurrentCulture;
      return ProductService.GetTextShort(deviceType, locale);
    }

    public int GetIntPropertyValue(string mlfb, string propertyName)
    {
      return ProductService.GetArticlePropertyValue(mlfb, propertyName).AsInt();
    }

    /// <summary>
    /// Returns the first article listed for the connection box device type, or null if there is
    /// none.
    /// </summary>
    public string GetMobilePanel2NdConnectionBoxArticle()
    {
      return ProductService.GetArticlesForDeviceType(DeviceTypes.Panel.ConnectionBox).FirstOrDefault();
    }

    public string GetProgramText(string textId)
    {
      return TextAppComponent.GetText(textId);
    }

    public string GetStringPropertyValue(string mlfb, string propertyName)
    {
      return ProductService.GetArticlePropertyValue(mlfb, propertyName).AsString();
    }

    /// <summary>
    /// True when the catalog returns a non-null value. NeedsAux checks this before reading an
    /// integer from the same property.
    /// </summary>
    public bool HasProperty(string mlfb, string propertyName)
    {
      return !ProductService.GetArticlePropertyValue(mlfb, propertyName).IsNull;
    }

    /// <summary>
    /// True if any device type assigned to the article has this Name; an article with no device
    /// types gives false.
    /// </summary>
    public bool IsAssignedToDeviceType(string mlfb, string deviceType)
    {
      return ProductService.GetDeviceTypesForArticle(mlfb).Any(dt => dt.Name == deviceType);
    }

    /// <summary>
    /// Membership in either the CommunicationProcessor group or the group named "CMforMaxCount" is
    /// enough.
    /// </summary>
    public bool IsCommunicationProcessor(string mlfb)
    {
      return IsMemberOfArticleGroup(mlfb, ArticleProperties.Values.ArticleGroup.CommunicationProcessor) || IsMemberOfArticleGroup(mlfb, "CMforMaxCount");
    }

    public bool IsFailsafe(string mlfb)
    {
      return IsMemberOfArticleGroup(mlfb, ArticleProperties.Values.ArticleGroup.Failsafe);
    }

    /// <summary>
    /// Stops at the first matching group; an empty group list gives false.
    /// </summary>
    public bool IsMemberOfAnyArticleGroup(string mlfb, IEnumerable<string> allowedArticleGroups)
    {
      return allowedArticleGroups.Any(articleGroup => IsMemberOfArticleGroup(mlfb, articleGroup));
    }

    public bool IsMemberOfArticleGroup(string mlfb, string groupName)
    {
      return ProductService.IsMemberOfArticleGroup(mlfb, groupName);
    }

    public bool IsMotorStarter(string mlfb)
    {
      return IsMemberOfArticleGroup(mlfb, ArticleProperties.Values.ArticleGroup.MotorStarter);
    }

    /// <summary>
    /// The explicit Aux.No and Aux.Yes choices decide directly. Otherwise the maximum conductor
    /// connections decide: with exactly 4, a four-wire type needs aux; with any other count, a
    /// three-wire type does. A module without that property never needs aux. Example: max 3 and
    /// ConnectionType3Wire give true; max 4 and ConnectionType3Wire give false.
    /// </summary>
    private bool NeedsAux(string moduleMlfb, string connectionType)
    {
      if (connectionType == "PlantConfigurator.Aux.No")
      {
        return false;
      }

      if (connectionType == "PlantConfigurator.Aux.Yes")
      {
        return true;
      }

      if (!HasProperty(moduleMlfb, ArticleProperties.Keys.ConductorConnectionsMax))
      {
        return false;
      }

      return GetIntPropertyValue(moduleMlfb, ArticleProperties.Keys.ConductorConnectionsMax) != 4 ?
                 connectionType == "PlantConfigurator.ConnectionTypes.ConnectionType3Wire" :
                 connectionType == "PlantConfigurator.ConnectionTypes.ConnectionType4Wire";
    }

    public bool SupportsAuxTerminal(string mlfb)
    {
      return GetBoolPropertyValue(mlfb, ArticleProperties.Keys.AuxTerminal);
    }

    /// <summary>
    /// Compares the string exactly with ==, so any difference in case or spacing counts as no
    /// infeed.
    /// </summary>
    public bool SupportsInfeed(string mlfb)
    {
      return GetStringPropertyValue(mlfb, ArticleProperties.Keys.Einspeisung) == "Mit";
    }

    public bool SupportsInfeed500V(string mlfb)
    {
      return IsMemberOfArticleGroup(mlfb, ArticleProperties.Values.ArticleGroup.WithInfeed500V);
    }

    public bool SupportsNetworkType(string mlfb, string networkType)
    {
      // Case-sensitive match against the network type of each interface the article has.
      return ProductService.GetNetworkInterfacesWithNetworkPorts(mlfb).Select(pair => pair.Key.NetworkType).Contains(networkType);
    }

    /// <summary>
    /// Reads the properties of each PROFIBUS interface for the given device type and stops at the
    /// first one whose RunningModeMaster is true. A null master mode counts as not master. An
    /// article without PROFIBUS interfaces gives false.
    /// </summary>
    public bool SupportsProfibusMaster(string mlfb, string deviceType)
    {
      return ProductService.GetNetworkInterfacesWithNetworkPorts(mlfb)
        .Select(pair => pair.Key)
        .Where(ni => ni.NetworkType == NetworkTypes.Profibus)
        .Select(ni => ProductService.GetNetworkInterfaceProperties(mlfb, ni, deviceType))
        .Any(np => np.RunningModeMaster != null && np.RunningModeMaster.Value);
    }

    private bool SupportsTemperatureCapture(string mlfb)
    {
      return GetBoolPropertyValue(mlfb, ArticleProperties.Keys.TemperatureCapture);
    }

    #endregion

    #region methods

    /// <summary>
    /// All three must hold: the CPU group, the S7_1200 device type and the failsafe group. The
    /// &amp;&amp; chain stops at the first check that fails.
    /// </summary>
    public bool IsFailsafe1200Cpu(string mlfb)
    {
      return IsMemberOfArticleGroup(mlfb, ArticleProperties.Values.ArticleGroup.CPU) &&
                   ProductService.IsMemberOfDeviceType(mlfb, "S7_1200") &&
                   IsMemberOfArticleGroup(mlfb, ArticleProperties.Values.ArticleGroup.Failsafe);
    }

    #endregion

    #region fields

    /// <summary>
    /// Maps (device type, group name) to filtered, sorted MLFB lists. It is also the lock object
    /// for GetArticleGroupMembers.
    /// </summary>
    private readonly Dictionary<Tuple<string, string>, List<string>> _articleGroupMembersCache =
      new Dictionary<Tuple<string, string>, List<string>>();

    /// <summary>
    /// Maps an MLFB to its accessory MLFBs. It is also the lock object for GetAvailableAccessories.
    /// </summary>
    private readonly Dictionary<string, IEnumerable<string>> _availableAccessoriesForMlfb =
      new Dictionary<string, IEnumerable<string>>();

    /// <summary>
    /// -1 marks the slot position as not yet computed; see S71200SlotPositionOfCpuSlot.
    /// </summary>
    private int _s71200SlotPositionOfCpuSlot = -1;

    #endregion
  }
}
