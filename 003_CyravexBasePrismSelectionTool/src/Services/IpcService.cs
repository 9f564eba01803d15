/*
 * Loads product definition graphs from a capd file, keeps them in a cache keyed by file path and
 * type, and answers the selection tool's questions about one configured type graph. Each loaded or
 * changed graph gets default values and a ConditionedActionProcessor run, so selections, the
 * master mlfb, texts and validity info read from it reflect the processed state. Prices come from
 * PriceHelper and IpcHelper in cents or euros and are scaled by the price group's Factor and a
 * discount factor. That discount factor is read from the solution's "PriceDiscounts" property, and
 * edited net prices from the change set graph take precedence where they exist. Network interface
 * layouts are derived from a type graph configured for an article's mlfb and reconciled against
 * the interfaces and ports already in the solution graph. The change set graph and app settings
 * are resolved once in the constructor, and the product service is resolved lazily through the
 * service locator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using Business.ProductDefinition.Extension.Helper;
using Business.ProductDefinition.Extension.Structure;
using Cyravex.Base.Services;
using Cyravex.Base.Settings;
using Cyravex.Business.ProductDefinition.Helper;
using Cyravex.Business.ProductDefinition.Helper.Ipc;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.Article;
using Cyravex.Business.ProductDefinition.Model.BaseObjects;
using Cyravex.Business.ProductDefinition.Model.Ipc;
using Cyravex.Business.ProductDefinition.Model.Prices;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Business.ProductDefinition.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Logging;
using Cyravex.Text;
using IpcPromotionTool.Base.IpcPromotionTool.Commands;
using CyravexBusiness = Cyravex.Business.Model;
using LocalBusiness = Cyravex.Business.ProductDefinition.Model;
using Cyravex.ServiceLocation;

namespace Cyravex.Base.Prism.SelectionTool.Services
{
  public partial class IpcService : Cyravex.Base.Services.IIpcService
  {
    #region Properties

    #region Public

    #region Private

    /// <summary>
    /// Resolved once in the constructor and may be null when no instance is registered; every use
    /// in this class checks it for null first.
    /// </summary>
    private readonly IAppSettingsExtension _appSettingsExtension;
    /// <summary>
    /// May be null; GetLPrice, GetPriceGroup and GetNettoEditLPrice then skip change set prices,
    /// regional price groups and edited prices respectively.
    /// </summary>
    private readonly IChangeSetGraph _changeSetGraph;

    private readonly ILogger _logger;
    private readonly INomalizedTextService _normalizedTextService;
    private readonly ISolutionGraph _solutionGraph;
    private readonly ITextProvider<string> _textProvider;
    /// <summary>
    /// Key is (capd path, type name); family graphs use string.Empty as the type, so
    /// GetIpcFamilyStructure("a.capd") is stored under ("a.capd", "") and GetIpcTypeStructure("T1",
    /// "a.capd") under ("a.capd", "T1"). Tuple equality is by value, so equal strings hit the same
    /// entry.
    /// </summary>
    private readonly Dictionary<Tuple<string, string>, IXGraph> _productDefinitionGraphCache = new Dictionary<Tuple<string, string>, IXGraph>();
    /// <summary>
    /// Only written by GetFixIpcContent, which overwrites it with the basic equipment of the last
    /// graph it was asked about.
    /// </summary>
    private string _basicEquipment;
    private IProductService _productService;

    #endregion Private

    #region Private

    /// <summary>
    /// Resolved on first access and then reused; it is passed to every ConditionedActionProcessor
    /// this class creates.
    /// </summary>
    private IProductService ProductService
    {
      get
      {
        return _productService ?? (_productService = Cyravex.ServiceLocation.ServiceLocator.Current.GetInstance<IProductService>());
      }
    }

    #endregion Private

    #endregion Public

    #endregion Properties

    #region Constructors

    #region Public

    #endregion Public

    #endregion Constructors

    #region Methods

    #region Public

    /// <summary>
    /// Both the change set graph and the app settings are looked up here, so a registration made
    /// after construction is not seen through these fields.
    /// </summary>
    public IpcService(ILogger logger, ITextProvider<string> textProvider, ISolutionGraph solutionGraph, INomalizedTextService normalizedTextService)
    {
      _logger = logger;
      _textProvider = textProvider;
      _solutionGraph = solutionGraph;
      _normalizedTextService = normalizedTextService;
      _changeSetGraph = GetChangeSetGraph();
      _appSettingsExtension = GetIpcAppSettings();
    }

    /// <summary>
    /// Finds the type graph whose mlfb matches the article; when none matches, the article is
    /// priced as an accessory instead. Otherwise the total L price comes from IpcHelper with change
    /// set price overrides, scaled by factor and discount.
    /// </summary>
    public double GetLPrice(IEnumerable<IXGraph> ipcTypeStructures, CyravexBusiness.IArticle article)
    {
      // The argument must actually be a List<IProductDefinitionGraph>; any other collection type,
      // or an empty list, is rejected with ArgumentNullException.
      var structuresAsList = ipcTypeStructures as List<IProductDefinitionGraph>;
      if (structuresAsList == null || !structuresAsList.Any())
      {
        throw new ArgumentNullException("ipcTypeStructures");
      }

      if (article == null || string.IsNullOrEmpty(article.Mlfb))
      {
        throw new ArgumentNullException("article");
      }

      var graph = IpcBatchSearch.FindIpcTypeGraphForMlfb(ipcTypeStructures, article.Mlfb) as IProductDefinitionGraph;
      if (graph == null)
      {
        return GetAccessoryPrice(structuresAsList, article);
      }

      // Without a price group the price cannot be scaled, so 0 is returned instead of an unscaled
      // total.
      var priceGroup = GetPriceGroup(graph) as PriceGroup;

      if (null == priceGroup)
      {
        return 0;
      }

      // Stays empty when there is no change set graph; otherwise maps each TargetBusinessObjectId
      // to its cents, and a duplicate id makes ToDictionary throw.
      Dictionary<string, long> aggregatedPrices = new Dictionary<string, long>();

      if (_changeSetGraph != null)
        aggregatedPrices = PricesHelper.GetAllPrices(_changeSetGraph).ToDictionary(singlePrice => singlePrice.TargetBusinessObjectId, singlePrice => singlePrice.PriceCents);

      var totalPrice = IpcHelper.GetTotalPriceForIpc(graph, PriceType.L, GetIpcType(graph) as Group, article.Mlfb, aggregatedPrices);

      // A Factor of 0 means no factor: with PriceInEuro 100, Factor 1.2 and discount 0.9 the
      // result is 108; with Factor 0 it is 90.
      if (0 != priceGroup.Factor)
      {
        return totalPrice.PriceInEuro*(priceGroup.Factor*GetDiscountFactor(priceGroup));
      }
      return totalPrice.PriceInEuro*GetDiscountFactor(priceGroup);
    }

    /// <summary>
    /// Accepts a product definition graph of any product level and returns its Article input
    /// elements; a non-null graph of another type still raises ArgumentNullException.
    /// </summary>
    public IEnumerable<CyravexBusiness.IArticle> GetArticles(IXGraph ipcStructure)
    {
      var graph = ipcStructure as IProductDefinitionGraph;
      if (graph == null)
      {
        throw new ArgumentNullException("ipcStructure");
      }

      return graph.GetInputElements<Cyravex.Business.ProductDefinition.Model.Article.Article>();
    }

    public string GetBaseMlfb(IXGraph ipcBusinessStructure, CyravexBusiness.IBusinessObject ipc)
    {
      // Passing null as the level accepts family and type graphs alike; a graph that is not a
      // product definition graph yields null before ipc is checked.
      var structure = IsIpcTypeStructure(ipcBusinessStructure, null);
      if (structure == null)
      {
        return null;
      }

      var ipcTypeGroup = ipc as Group;
      if (null == ipcTypeGroup)
      {
        throw new ArgumentNullException("ipc");
      }

      return IpcHelper.GetBaseMlfb(structure, ipcTypeGroup);
    }

    public double GetDiscountFactor(CyravexBusiness.IBusinessObject priceGroup)
    {
      var discountPriceGroup = priceGroup as PriceGroup;
      if (null == discountPriceGroup)
      {
        throw new ArgumentNullException("priceGroup");
      }

      try
      {
        // Resolves the solution graph from the service locator on each call rather than using the
        // _solutionGraph field.
        var solution = Cyravex.ServiceLocation.ServiceLocator.Current.GetInstance<ISolutionGraph>().GetSolution();
        if (null == solution)
        {
          return 1.0;
        }

        var discountsDictionary = solution.GetProperty("PriceDiscounts") as ScalarTypeDictionary<string, object>;
        if (null == discountsDictionary)
        {
          return 1.0;
        }

        if (!discountsDictionary.ContainsKey(discountPriceGroup.Name))
        {
          return 1.0;
        }

        return Convert.ToDouble(discountsDictionary[discountPriceGroup.Name]);
      }
      catch (Exception)
      {
        return 1.0;
      }
    }

    public CyravexBusiness.IArticle GetArticle(IXGraph ipcTypeStructure, string mlfb)
    {
      // The graph is checked before mlfb, so a wrong-level graph throws ArgumentException and a
      // non-product graph returns null even when mlfb is empty.
      var structure = IsIpcTypeStructure(ipcTypeStructure);
      if (structure == null)
      {
        return null;
      }

      if (string.IsNullOrEmpty(mlfb))
      {
        throw new ArgumentNullException("mlfb");
      }

      // Exact string comparison; the first article with the same mlfb wins, or null when none
      // matches.
      return structure.GetArticles().FirstOrDefault(article => article.Mlfb == mlfb);
    }

    public string GetFixIpcContent(IXGraph ipcTypeStructure)
    {
      var structure = IsIpcTypeStructure(ipcTypeStructure);
      if (structure == null)
      {
        return null;
      }

      // The result is also kept in _basicEquipment.
      _basicEquipment = IpcHelper.GetBasicEquipment(structure);
      return _basicEquipment;
    }

    public IXGraph GetIpcFamilyStructure(string capdFilePath = null, bool useCache = true)
    {
      // The key uses the path as passed, before the settings default is substituted, so calls with
      // null and with the explicit default path are cached under different keys.
      var cacheKey = new Tuple<string,string>(capdFilePath, string.Empty);
      if (useCache && _productDefinitionGraphCache.ContainsKey(cacheKey))
      {
        return _productDefinitionGraphCache.GetKeyValue(cacheKey);
      }

      if (string.IsNullOrEmpty(capdFilePath) && (null != _appSettingsExtension))
      {
        capdFilePath = _appSettingsExtension.IpcCapdFilePath;
      }

      // CheckCapdFile throws for an empty path or a missing file rather than returning false, so
      // those cases surface as exceptions to the caller.
      if (!CheckCapdFile(capdFilePath))
      {
        return null;
      }

      var serializer = new DeliveryXmlSerializer();
      // Deserializes the "Ipc" family level; a null result returns before caching, so it is not
      // stored.
      var result = serializer.Deserialize(capdFilePath, "Ipc", ProductLevels.ProductFamily);

      if (result == null)
      {
        return null;
      }

      // Default values must be set before the processor runs, since the processor evaluates
      // conditions on the graph's current values.
      ProcessorValueHelper.SetDefaultValues(result);

      var processor = new ConditionedActionProcessor(result, _logger, ProductService);
      processor.Process(null);

      // With useCache false the graph is neither read from nor written to the cache, so every such
      // call deserializes the file again.
      if (useCache && !_productDefinitionGraphCache.ContainsKey(cacheKey))
      {
        _productDefinitionGraphCache.Add(cacheKey, result);
      }
      return result;
    }

    public CyravexBusiness.IBusinessObject GetIpcGraphic(IXGraph ipcTypeStructure)
    {
      var structure = IsIpcTypeStructure(ipcTypeStructure);
      if (structure == null)
      {
        return null;
      }

      // Returns the first graphic of the type graph, or null when it has none.
      return structure.GetGraphics().FirstOrDefault();
    }

    public string GetIpcMasterMlfb(IXGraph ipcTypeStructure)
    {
      var structure = IsIpcTypeStructure(ipcTypeStructure);
      if (structure == null)
      {
        return null;
      }

      // Any failure while building the mlfb is logged as a warning and reported as null instead of
      // propagating.
      try
      {
        return IpcHelper.GetCurrentIpcConfigurationAsMlfb(structure);
      }
      catch (Exception ex)
      {
        _logger.Warning(new Exception("Could not found the master ipc mlfb", ex), this);
      }

      return null;
    }

    /// <summary>
    /// Collects option lists defined at product type level, ordered by Sorting, skipping Internal
    /// lists and lists without values. It maps each list to its values and accepts a product
    /// definition graph of any level.
    /// </summary>
    public IDictionary<CyravexBusiness.IBusinessObject, IEnumerable<CyravexBusiness.IBusinessObject>> GetIpcOptions(IXGraph ipcGraph)
    {
      var structure = ipcGraph as IProductDefinitionGraph;
      if (null == structure)
      {
        throw new ArgumentException("ipcStructure");
      }

      var result = new Dictionary<CyravexBusiness.IBusinessObject, IEnumerable<CyravexBusiness.IBusinessObject>>();
      var opListsToDisplay = structure.Nodes.OfType<OptionList>()
                                      .Where(ol => ol.DefinedIn == ProductLevels.ProductType)
                                      .OrderBy(option => option.Sorting);

      foreach (var opListToDisplay in opListsToDisplay)
      {
        if (opListToDisplay.Internal)
          continue;

        List<OptionListValue> ols = structure.GetOptionListValuesFromOption(opListToDisplay).ToList();
        if (ols.Any())
        {
          result.Add(opListToDisplay, ols);
        }
      }
      return result;
    }

    /// <summary>
    /// Unlike the family method, the cache key here is built after the default path is substituted,
    /// so null and the explicit default path share one entry.
    /// </summary>
    public IXGraph GetIpcTypeStructure(string ipcType, string capdFilePath = null, bool useCache = true)
    {
      if (string.IsNullOrEmpty(ipcType))
      {
        throw new ArgumentNullException("ipcType");
      }

      if (string.IsNullOrEmpty(capdFilePath) && (null != _appSettingsExtension))
      {
        capdFilePath = _appSettingsExtension.IpcCapdFilePath;
      }

      // Path and file checks happen outside the try block, so their exceptions reach the caller
      // instead of being logged.
      if (!CheckCapdFile(capdFilePath))
      {
        return null;
      }

      var cacheKey = new Tuple<string, string>(capdFilePath, ipcType);

      if (useCache && _productDefinitionGraphCache.ContainsKey(cacheKey))
      {
        return _productDefinitionGraphCache.GetKeyValue(cacheKey);
      }

      var serializer = new DeliveryXmlSerializer();
      // Deserialization and processing failures are logged with the type name and current stack
      // trace and turn into a null result.
      try
      {
        var result = serializer.Deserialize(capdFilePath, ipcType, ProductLevels.ProductType);

        if (result != null)
        {
          ProcessorValueHelper.SetDefaultValues(result);

          var processor = new ConditionedActionProcessor(result, _logger, ProductService);
          processor.Process(null);
        }

        if (useCache && !_productDefinitionGraphCache.ContainsKey(cacheKey))
        {
          _productDefinitionGraphCache.Add(cacheKey, result);
        }
        return result;
      }
      catch (Exception ex)
      {
        _logger.Error(new Exception(string.Format("Error loading IPC type '{0}'. StackTrace: {1}", ipcType, Environment.StackTrace)), ex);
        return null;
      }
    }

    public CyravexBusiness.IBusinessObject GetIpcType(IXGraph ipcTypeStructure)
    {
      var structure = IsIpcTypeStructure(ipcTypeStructure);
      if (structure == null)
      {
        return null;
      }

      // Returns the group currently selected as product type in the type graph, or null when none
      // is selected.
      return structure.GetSelectedProductType();
    }

    public IEnumerable<CyravexBusiness.IBusinessObject> GetIpcTypes(IXGraph ipcFamilyStructure)
    {
      if (null == ipcFamilyStructure)
      {
        throw new ArgumentNullException("ipcFamilyStructure");
      }

      // Materialized with ToList, so later changes to the graph do not alter the returned list.
      return ipcFamilyStructure.Nodes.OfType<Group>().Where(item => item.ProductType).ToList();
    }

    /// <summary>
    /// Screen text types go straight to the text provider. Mlfb types treat textId as an mlfb, find
    /// the matching type graph among all types in the configured capd file, preselect that mlfb and
    /// return the configuration summary. Other types throw.
    /// </summary>
    public string GetLocaleText(string textId, TextTypes textType)
    {
      if (string.IsNullOrEmpty(textId))
      {
        throw new ArgumentNullException("textId");
      }

      switch (textType)
      {
        case TextTypes.Local:
        case TextTypes.Text:
        case TextTypes.ContentText:
        case TextTypes.ScreenText:
        {
          return _textProvider.GetText(textId);
        }
        case TextTypes.MlfbConfig:
        case TextTypes.MlfbText:
        {
          // Settings are looked up fresh here; missing settings, an empty path or a missing file
          // give null instead of the exception CheckCapdFile would raise.
          var settings = GetIpcAppSettings();
          if ((null == settings) || string.IsNullOrEmpty(settings.IpcCapdFilePath) || !File.Exists(settings.IpcCapdFilePath))
          {
            return null;
          }

          var ipcFamilyGraph = GetIpcFamilyStructure(settings.IpcCapdFilePath) as IProductDefinitionGraph;
          var types = GetIpcTypes(ipcFamilyGraph);

          // Uses cached graphs where present, so repeated text lookups do not deserialize every
          // type again.
          IEnumerable<IXGraph> graphs = GetIpcTypeStructures(types.Select(type => type.Name), settings.IpcCapdFilePath);
          var list = graphs.OfType<IProductDefinitionGraph>().ToList();
          // The family graph is placed at the head of the list that FindIpcTypeGraphForMlfb
          // searches.
          list.Insert(0, ipcFamilyGraph);

          var ipcGraph = IpcBatchSearch.FindIpcTypeGraphForMlfb(list, textId) as IProductDefinitionGraph;
          if (ipcGraph == null)
          {
            return null;
          }

          // The structure is not reprocessed here (false); the summary is read right after the
          // mlfb's list values are selected.
          PreSelectIpcOptions(ipcGraph, textId, false);
          return GetLocaleText(ipcGraph, null, TextTypes.MlfbConfig);
        }
        default:
          throw new Exception("This text case was not specified");
      }
    }

    /// <summary>
    /// The mlfb text of a graph is the summary of its configuration; any other text is looked up for the business object.
    /// </summary>
    public string GetLocaleText(IXGraph ipcGraph, CyravexBusiness.IBusinessObject businessObject, TextTypes textType)
    {
      if ((textType == TextTypes.MlfbText || textType == TextTypes.MlfbConfig) && null == businessObject)
      {
        var structure = ipcGraph as IProductDefinitionGraph;
        return (null == structure) ? null : GetIpcConfigurationSummaryAsString(structure);
      }

      return GetText(ipcGraph, businessObject, textType, "Text");
    }

    /// <summary>
    /// Returns -1 for a graph that is not a product definition graph and 99 for the Z options
    /// group. Otherwise it returns the lowest mlfb index changed by the option's group, so a group
    /// changing indexes 7 and 9 reports 7.
    /// </summary>
    public int GetMlfbPosition(IXGraph ipcTypeStructure, CyravexBusiness.IBusinessObject ipcComponent)
    {
      var structure = IsIpcTypeStructure(ipcTypeStructure);
      if (structure == null)
      {
        return -1;
      }

      var option = ipcComponent as OptionList;
      if (null == option)
      {
        throw new ArgumentNullException("ipcComponent");
      }

      var optionGroup = structure.GetGroup(option);
      if (null == optionGroup)
      {
        throw new Exception("OptionList has no group.");
      }

      //special case of Z options or accessories
      if (IpcZOptionsHelper.IsZOptionsGroup(optionGroup))
      {
        return 99;
      }

      // Min throws InvalidOperationException when the group changes no mlfb index.
      return IpcHelper.GetMlfbDigitsChangedByConfigurableIpcComponent(structure, optionGroup).Min();
    }

    public CyravexBusiness.IBusinessObject GetPriceGroup(IXGraph ipcTypeStructure)
    {
      var structure = IsIpcTypeStructure(ipcTypeStructure);
      if (structure == null)
      {
        return null;
      }

      // No selected product type means no price group, so null is returned.
      var optionGroup = structure.GetSelectedProductType();
      if (null == optionGroup)
      {
        return null;
      }

      var priceGroup = PriceGroupHelper.GetPriceGroupForElement(structure, optionGroup);
      if ((_changeSetGraph != null) && (null != _appSettingsExtension) && (_appSettingsExtension.IsHeadquaterVersion))
      {
        var regionalPriceGroup = PriceGroupsHelper.GetRegionalPriceGroup(_changeSetGraph, priceGroup);
        // At headquarters, the regional price group is used. If there is none, the global group
        // is returned instead.
        return (CyravexBusiness.IBusinessObject)regionalPriceGroup ?? priceGroup;
      }

      return priceGroup;
    }

    /// <summary>
    /// True when IpcHelper reports that the selected product type cannot be configured by the user;
    /// false also covers non-product graphs and graphs with no selected type.
    /// </summary>
    public bool IsConfigurableOnlyByStockVariants(IXGraph ipcTypeStructure)
    {
      var structure = IsIpcTypeStructure(ipcTypeStructure);
      if (structure == null)
      {
        return false;
      }

      var optionGroup = structure.GetSelectedProductType();
      if (null == optionGroup)
      {
        return false;
      }

      return !IpcHelper.IsUserConfigurable(structure, optionGroup);
    }

    /// <summary>
    /// The graph only gates the call: a non-product graph gives null and a wrong-level graph
    /// throws. The answer comes from the activInvalidOptions entry for the option.
    /// </summary>
    public IEnumerable<CyravexBusiness.IBusinessObject> IsValid(IXGraph ipcTypeStructure, CyravexBusiness.IBusinessObject ipcOption,
                                                                 IDictionary<CyravexBusiness.IBusinessObject, IEnumerable<CyravexBusiness.IBusinessObject>> activInvalidOptions)
    {
      var structure = IsIpcTypeStructure(ipcTypeStructure);
      if (structure == null)
      {
        return null;
      }

      var opListValue = ipcOption as OptionListValue;
      if (null == opListValue)
      {
        throw new ArgumentNullException("ipcOption");
      }

      return activInvalidOptions.GetKeyValue(opListValue);
    }

    /// <summary>
    /// Maps each invalid list value of the selected type to its visible info options; values with
    /// no visible info are dropped. An empty dictionary, never null, is returned when nothing
    /// applies.
    /// </summary>
    public IDictionary<CyravexBusiness.IBusinessObject, IEnumerable<CyravexBusiness.IBusinessObject>> IsValid(IXGraph ipcTypeStructure)
    {
      var structure = IsIpcTypeStructure(ipcTypeStructure);
      if (structure == null)
      {
        return new Dictionary<CyravexBusiness.IBusinessObject, IEnumerable<CyravexBusiness.IBusinessObject>>();
      }

      var invalidOptions = IpcHelper.GetInvalidMlfbListValueToInfoOption(structure, structure.GetSelectedProductType());
      if (!invalidOptions.Any())
      {
        return new Dictionary<CyravexBusiness.IBusinessObject, IEnumerable<CyravexBusiness.IBusinessObject>>();
      }

      var result = new Dictionary<CyravexBusiness.IBusinessObject, IEnumerable<CyravexBusiness.IBusinessObject>>();
      foreach (var invalidOption in invalidOptions)
      {
        var informationList = invalidOption.Value.Where(item => item.Visible).ToList();
        if (informationList.Any())
        {
          result.Add(invalidOption.Key, informationList);
        }
      }
      return result;
    }

    /// <summary>
    /// Selects the list values matching mlfb in the type graph; an empty mlfb falls back to the
    /// base mlfb of the selected type. The returned flag is the selection result whether or not the
    /// structure is reprocessed.
    /// </summary>
    public bool PreSelectIpcOptions(IXGraph ipcTypeStructure, string mlfb, bool updateIpcStructure)
    {
      var structure = IsIpcTypeStructure(ipcTypeStructure);
      if (structure == null)
      {
        return false;
      }

      var ipcTypeGroup = structure.GetSelectedProductType();

      if (string.IsNullOrEmpty(mlfb))
      {
        mlfb = GetBaseMlfb(structure, ipcTypeGroup);
      }

      var result = IpcQueriesSubString.SelectListValuesForMlfbConfiguration(structure, ipcTypeGroup, mlfb);
      if (!updateIpcStructure)
      {
        return result;
      }

      // Only with updateIpcStructure are default values reset and the conditioned actions rerun,
      // so dependent values follow the new selection.
      ProcessorValueHelper.SetDefaultValues(structure);
      var processor = new ConditionedActionProcessor(structure, _logger, ProductService);
      processor.Process(null);

      return result;
    }

    public string UpdateIpcMlfbByOption(IXGraph ipcTypeStructure, CyravexBusiness.IBusinessObject ipcOption, CyravexBusiness.IBusinessObject optionGroup)
    {
      var structure = IsIpcTypeStructure(ipcTypeStructure);
      if (structure == null)
      {
        return null;
      }

      bool optionValue;
      var opListValue = ipcOption as OptionListValue;
      if (null == opListValue)
      {
        throw new ArgumentNullException("ipcOption");
      }

      var opList = optionGroup as OptionList;
      if (null == opList)
      {
        throw new ArgumentNullException("optionGroup");
      }

      // Z options toggle: a selected Z value is deselected and an unselected one selected. Any
      // other value is always set to selected, replacing the current choice in its list.
      optionValue = IpcZOptionsHelper.IsZOption(opListValue) ? !opListValue.Selected : true;
      ProcessorValueHelper.SetOptionValue(structure, opList, optionValue, opListValue, 0, true);

      // Defaults and processor run after the option change so the master mlfb read next reflects
      // all derived selections.
      ProcessorValueHelper.SetDefaultValues(structure);
      var processor = new ConditionedActionProcessor(structure, _logger, ProductService);
      processor.Process(null);
      return GetIpcMasterMlfb(structure);
    }

    /// <summary>
    /// Reconciles the network interfaces on an article with those its mlfb requires, matching them
    /// by name, network type and virtual flag. Missing interfaces are created with their ports,
    /// matched ones have their ports updated, and interfaces no longer required are disconnected
    /// and removed.
    /// </summary>
    public void UpdateNetworkInterfaces(ISolutionGraph solutionGraph, Cyravex.Business.SelectionTool.Model.Article article)
    {
      var device = solutionGraph.GetParent(article) as Device;
      if (null == device)
        throw new ArgumentException("Parent from Article is not Device");

      // Snapshot taken before any changes, so interfaces created in the first loop are not visited
      // by the removal loop.
      var existingNetworkInterfaces = ArticleHelper.GetNetworkInterfaces(solutionGraph, article).ToList();
      // Passing the solution graph and article makes the required properties include ports with
      // names not yet used on the article.
      var newNetworkInterfacesProperties = GetNetworkInterfacesProperties(device.DeviceTypeId, article.Mlfb, solutionGraph, article).ToList();

      // walk through all NetworkInterfaces that are required
      foreach (var networkInterfaceProperties in newNetworkInterfacesProperties)
      {
        var matchingExistingNetworkInterface = existingNetworkInterfaces.FirstOrDefault(ni => AreNetworkInterfacesEqual(ni, networkInterfaceProperties));
        if (null == matchingExistingNetworkInterface)
        {
          var newNetworkInterface = SolutionFactory.CreateNetworkInterface(networkInterfaceProperties.NameInGrafic,
                                                                               networkInterfaceProperties.NetworkType,
                                                                               networkInterfaceProperties.Sort,
                                                                               networkInterfaceProperties.VirtualInterface ?? false);

          var newNetworkPorts = networkInterfaceProperties.Ports.Select(portProperties => SolutionFactory.CreatePort(portProperties.NetworkPortName,
                                                                                                                         newNetworkInterface,
                                                                                                                         portProperties.PlugTypeGroup,
                                                                                                                         portProperties.NetworkPortSort));

          // add ports
          ArticleHelper.AddNetworkInterfaceAndPorts(solutionGraph, article, newNetworkInterface, newNetworkPorts);
        }
        else
        {
          UpdateNetworkPorts(solutionGraph, matchingExistingNetworkInterface, networkInterfaceProperties.Ports);
        }
      }
      // all network interfaces that are not required any more have to be deleted now
      foreach (var existingNetworkInterface in existingNetworkInterfaces)
      {
        // An existing interface stays only if some required interface has the same name, type and
        // virtual flag.
        var required =
          newNetworkInterfacesProperties.FirstOrDefault(newNetworkInterfaceInfo => AreNetworkInterfacesEqual(existingNetworkInterface, newNetworkInterfaceInfo));

        if (null == required)
        {
          // must be removed
          NetworkHelper.DisconnectAndRemoveNetworkInterface(solutionGraph, existingNetworkInterface);
        }
        else
        {
          UpdateNetworkPorts(solutionGraph, existingNetworkInterface, required.Ports);
        }
      }
    }

    /// <summary>
    /// Builds the interface list from the type graph for deviceTypeId after preselecting mlfb and
    /// reprocessing. Active interfaces count only when a selected option list value or an
    /// IpcProperties node has an edge into them. Sort numbers start at 1 and advance only for
    /// included interfaces.
    /// </summary>
    public IEnumerable<NetworkInterfaceProperties> GetNetworkInterfacesProperties(string deviceTypeId, string mlfb, ISolutionGraph solutionGraph = null, Cyravex.Business.SelectionTool.Model.Article article = null)
    {
      var result = new List<NetworkInterfaceProperties>();
      var graph = GetTypeGraphConfiguredForMlfb(deviceTypeId, mlfb);

      var sort = 1;
      int lastName = 0;
      // Only active NetworkInterface nodes of the product definition model are considered, in the
      // graph's node order.
      var networkInterfacesInGraph = (from IXNode n in graph.Nodes where n is Cyravex.Business.ProductDefinition.Model.Structure.NetworkInterface && ((Cyravex.Business.ProductDefinition.Model.Structure.NetworkInterface)n).Active select (Cyravex.Business.ProductDefinition.Model.Structure.NetworkInterface)n).ToList();
      foreach (var networkInterfaceInGraph in networkInterfacesInGraph)
      {
        var portSetValue =
          graph.GetNodesFromIncomingEdges<OptionListValue>(networkInterfaceInGraph).Any(p => p.Selected);
        var portConfigGraphic =
          graph.GetNodesFromIncomingEdges<LocalBusiness.Ipc.IpcProperties>(networkInterfaceInGraph).Any();

        if (portSetValue || portConfigGraphic)
        {
          // The interface name is its localized text, which is null when no text is found.
          string name = GetLocaleText(graph, networkInterfaceInGraph, TextTypes.OptionList);
          var terminatedValue = true;
          var baudrate = 125;
          // Profibus interfaces get terminated false and 32; every other type gets terminated true
          // and 125.
          if (networkInterfaceInGraph.NetworkType == "Profibus")
          {
            terminatedValue = false;
            baudrate = 32;
          }
          
          var newNetworkInterface = new NetworkInterfaceProperties(sort, networkInterfaceInGraph.NetworkType, true, terminatedValue, baudrate, 1, name, false);
          sort++;

          // Ports are only added when both the solution graph and the article are given, because
          // free port names are derived from the article's existing ports.
          if ((null != solutionGraph) && null != article)
          {
            //walk thought all ports
            var ports = graph.GetNodesFromOutgoingEdges<NetworkPort>(networkInterfaceInGraph).Where(ni => ni.Active);
            foreach (var port in ports)
            {
              // lastName carries across all interfaces in this call: if the article already has
              // ports "1" and "2", the first new port is "3" and the next "4".
              lastName = GetNextPortName(solutionGraph, article, lastName);
              var portName = lastName.ToString(CultureInfo.InvariantCulture);
              newNetworkInterface.Ports.Add(new PortProperties(0, 0, portName, port.PlugTypeGroup, null));
            }
          }
          result.Add(newNetworkInterface);
        }
      }
      return result;
    }

    /// <summary>
    /// Derives the mlfb that would result from choosing the value by editing the current mlfb
    /// string. Z options add a suffix, and plain options overwrite the characters they set.
    /// </summary>
    public string GetIpcMlfbWithSelectedListOptionValue(IXGraph ipcTypeStructure, CyravexBusiness.IBusinessObject ipcOptionListValue)
    {
      var structure = IsIpcTypeStructure(ipcTypeStructure);
      if (structure == null)
      {
        return null;
      }

      var opListValue = ipcOptionListValue as OptionListValue;
      if (null == opListValue)
      {
        throw new ArgumentNullException("ipcOptionListValue");
      }

      var currentMlfb = IpcHelper.GetCurrentIpcConfigurationAsMlfb(structure);

      // we have selected a Z (accessories) option
      if (IpcZOptionsHelper.IsZOption(opListValue))
      {
        currentMlfb = GetIpcMlfbWithSelectedZOption(opListValue, currentMlfb);
      }
      else // we have to set a new value, which is NOT a Z option.
      {
        currentMlfb = GetIpcMlfbWithSelectedPlainOption(ipcTypeStructure, opListValue, currentMlfb);
      }

      return currentMlfb;
    }



    /// <summary>
    /// Returns the manually edited net price from the change set in euros, for example 12345 cents
    /// giving 123.45. It returns null when there is no change set graph or no edit for the object.
    /// </summary>
    public double? GetNettoEditLPrice(CyravexBusiness.IBusinessObject businessObject)
    {
      if (null == businessObject)
      {
        throw new ArgumentNullException("businessObject");
      }

      if (null == _changeSetGraph)
        return null;

      var singlePrice = PricesHelper.GetChangedSinglePrice(_changeSetGraph, businessObject);
      if (null == singlePrice)
      {
        return null;
      }

      return Convert.ToDouble(singlePrice.PriceCents)/100.0;
    }

    /// <summary>
    /// Picks the L price by the kind of business object: group, list value, article, or the whole
    /// configuration when it is null. The price is scaled by factor and discount. Devices instead
    /// return the "EditSumPrice" of their first module unscaled, or -1 when it is missing, and
    /// other types give 0.
    /// </summary>
    public double GetLPrice(IXGraph ipcTypeStructure, Cyravex.Business.Model.IBusinessObject businessObject, Cyravex.Business.Model.IBusinessObject ipcPriceGroup)
    {
      var structure = IsIpcTypeStructure(ipcTypeStructure);
      if (structure == null)
      {
        return 0;
      }

      var priceGroup = ipcPriceGroup as PriceGroup;
      if (null == priceGroup)
      {
        return 0;
      }

      Cyravex.Business.ProductDefinition.Model.Prices.Price price = null;
      if (businessObject is Group)
      {
        var optionGroup = businessObject as Group;
        price = PriceHelper.GetPriceForElement(structure, optionGroup, PriceType.L);
      }
      else if (businessObject is OptionListValue)
      {
        var optionListValue = businessObject as OptionListValue;
        price = PriceHelper.GetPriceForElement(structure, optionListValue, PriceType.L);
      }
      else if (businessObject is Device)
      {
        // Only the first Module article of the device is consulted.
        var module = DeviceHelper.GetArticles<Module>(_solutionGraph, (Device)businessObject, false).FirstOrDefault();
        if (null == module)
        {
          return -1;
        }

        var priceObject = module.GetProperty("EditSumPrice");
        if (priceObject == null)
        {
          return -1;
        }
        return Convert.ToDouble(priceObject);
      }
      else if (businessObject is Cyravex.Business.ProductDefinition.Model.Article.Article)
      {
        var ipcArticle = businessObject as Cyravex.Business.ProductDefinition.Model.Article.Article;
        price = PriceHelper.GetPriceForElement(structure, ipcArticle, PriceType.L);
      }
      else if (businessObject == null)
      {
        price = IpcHelper.GetTotalPriceForIpc(structure, PriceType.L);
      }
      if (null == price)
      {
        return 0;
      }

      // Example: CurrentPriceCents 25000, Factor 0 and discount 0.9 give 250.0 × 0.9 = 225.0; with
      // Factor 2 the result is 450.0.
      if (0 != priceGroup.Factor)
      {
        return (price.CurrentPriceCents/100.0)*(priceGroup.Factor*GetDiscountFactor(priceGroup));
      }
      return (price.CurrentPriceCents/100.0)*GetDiscountFactor(priceGroup);
    }

    /// <summary>
    /// For devices the edited price is stored as, or removed from, the first module's
    /// "EditSumPrice" property; a null editPrice removes it. Other objects go through
    /// EditLPriceCommand, and the graph only gates the call.
    /// </summary>
    public void EditLPrice(IXGraph ipcTypeStructure, CyravexBusiness.IBusinessObject businessObject, double? editPrice)
    {
      var structure = IsIpcTypeStructure(ipcTypeStructure);
      if (structure == null)
      {
        return;
      }

      if (businessObject is Device)
      {
        var module = DeviceHelper.GetArticles<Module>(_solutionGraph, (Device)businessObject, false).FirstOrDefault();
        if (null == module)
        {
          return;
        }

        var priceObject = module.GetProperty("EditSumPrice");
        // Nothing stored and nothing to store means no change is made.
        if ((priceObject == null) && !(editPrice.HasValue))
        {
          return;
        }

        if (!(editPrice.HasValue))
        {
          module.RemoveProperty("EditSumPrice");
          return;
        }

        module.SetProperty("EditSumPrice", editPrice.Value, true);
      }
      else
      {
        var command = new EditLPriceCommand
                      {
                        NewPrice = editPrice,
                        // Quite UGLY: We use the selected accessory as the basis object to find the matched single price. It is not documentated anywhere, that we need to use the parent business object for compatibility with HQ-backend. Meh
                        BasisBusinessObject = businessObject
                      };
        command.Execute(null);
      }
    }

    /// <summary>
    /// Returns what switching the list from its selected value to ipcOption would change in price:
    /// candidate minus current. Example: candidate 50.0 and selected 30.0 give 20.0. A list with no
    /// selection gives 0.0 and a missing price group gives null.
    /// </summary>
    public double? GetPriceDelta(IXGraph ipcTypeStructure, CyravexBusiness.IBusinessObject ipcOption, CyravexBusiness.IBusinessObject optionGroup)
    {
      var structure = IsIpcTypeStructure(ipcTypeStructure);
      if (structure == null)
      {
        return null;
      }

      var opListValue = ipcOption as OptionListValue;
      if (null == opListValue)
      {
        throw new ArgumentNullException("ipcOption");
      }

      var opList = optionGroup as OptionList;
      if (null == opList)
      {
        throw new ArgumentNullException("optionGroup");
      }

      var selectedValue = structure.GetOptionValues(opList).FirstOrDefault(item => item.Selected);
      if (null == selectedValue)
      {
        return 0.0;
      }

      var priceGroup = GetPriceGroup(structure) as PriceGroup;
      if (null == priceGroup)
      {
        return null;
      }

      // An edited net price is multiplied by the group Factor only when the Factor is non-zero,
      // while a catalog price from GetLPrice gets both factor and discount.
      double? priceAValueZ = GetNettoEditLPrice(opListValue);
      if (priceAValueZ == null)
      {
        priceAValueZ = GetLPrice(structure, opListValue, priceGroup);
      }
      else
      {
        priceAValueZ = 0.0 != priceGroup.Factor ? priceAValueZ * priceGroup.Factor : priceAValueZ;
      }

      double? priceAValue = GetNettoEditLPrice(selectedValue);
      if (priceAValue == null)
      {
        priceAValue = GetLPrice(structure, selectedValue, priceGroup);
      }
      else
      {
        priceAValue = 0.0 != priceGroup.Factor ? priceAValue*priceGroup.Factor : priceAValue;
      }

      if (!(priceAValueZ.HasValue && priceAValue.HasValue))
      {
        return null;
      }
      else
      {
        return priceAValueZ.Value - priceAValue.Value;
      }
    }

    /// <summary>
    /// True when PriceHelper finds an L price for the element; non-product graphs and objects that
    /// are not DeliveryElements give false.
    /// </summary>
    public bool HasLPrice(IXGraph ipcTypeStructure, CyravexBusiness.IBusinessObject businessObject)
    {
      var structure = IsIpcTypeStructure(ipcTypeStructure);
      if (structure == null)
      {
        return false;
      }

      var deliveryElement = businessObject as DeliveryElement;
      if (null == deliveryElement)
      {
        return false;
      }

      return PriceHelper.GetPriceForElement(structure, deliveryElement, PriceType.L) != null;
    }

    /// <summary>
    /// Requires the concrete ProductDefinitionGraph class. It returns -1 when the whole mlfb can be
    /// selected for the selected type, otherwise the mlfb index where selection failed.
    /// </summary>
    public int GetFirstInvalidMlfbIndexForMlfb(IXGraph ipcTypeStructure, string mlfb)
    {
      var graph = ipcTypeStructure as ProductDefinitionGraph;
      if (null == graph)
      {
        throw new ArgumentException("Must be called with a ProductDefinitionGraph instance");
      }

      var ipcTypeGroup = graph.GetSelectedProductType();
      IpcSearchFailure failure;
      if (IpcQueries.SelectListValuesForMlfbConfiguration(graph, ipcTypeGroup, mlfb, out failure, true))
      {
        return -1;
      }

      return failure.FailurePositionInMlfb;
    }

    /// <summary>
    /// TryGetInstance covers a missing registration, and any exception from the locator is also
    /// turned into null.
    /// </summary>
    public IChangeSetGraph GetChangeSetGraph()
    {
      try
      {
        return Cyravex.ServiceLocation.ServiceLocator.Current.TryGetInstance<IChangeSetGraph>();
      }
      catch (Exception)
      {
        return null;
      }
    }

    #endregion Public

    #region Private

        /// <summary>
        /// Interfaces count as the same when name, network type and virtual flag all match; ports
        /// are not compared here.
        /// </summary>
        private bool AreNetworkInterfacesEqual(Cyravex.Business.SelectionTool.Model.Network.NetworkInterface ni1, NetworkInterfaceProperties ni2)
        {
            return (ni1.Name == ni2.NameInGrafic &&
                    ni1.NetworkType == ni2.NetworkType &&
                    ni1.IsVirtual == ni2.VirtualInterface);
        }

        /// <summary>
        /// Returns true or throws: ArgumentNullException for an empty path and
        /// FileNotFoundException for a path that does not exist.
        /// </summary>
        private bool CheckCapdFile(string capdFilePath)
    {
      if (string.IsNullOrEmpty(capdFilePath))
      {
        throw new ArgumentNullException("capdFilePath");
      }

      if (!File.Exists(capdFilePath))
      {
        throw new FileNotFoundException(null, capdFilePath);
      }

      return true;
    }

    /// <summary>
    /// Type-level graphs are searched first: an edited net price gets the discount but no factor,
    /// otherwise GetLPrice applies both. Family-level graphs follow: an edited price is returned as
    /// is, otherwise the raw L price in euros. The first matching article wins, and no match gives
    /// 0.
    /// </summary>
    private double GetAccessoryPrice(IEnumerable<IProductDefinitionGraph> ipcStructures, CyravexBusiness.IArticle article)
    {
      // Handle accessories
      foreach (var structure in ipcStructures.Where(structure => structure.ProductLevel == ProductLevels.ProductType))
      {
        var artAcc = structure.GetArticles().FirstOrDefault(art => art.Mlfb == article.Mlfb);
        if (null != artAcc)
        {
          // A matching article in a type graph without a price group is priced 0 without checking
          // the family graphs.
          var priceGroup = GetPriceGroup(structure) as PriceGroup;
          if (null == priceGroup)
          {
            return 0;
          }

          var nettoPrice = GetNettoEditLPrice(artAcc);
          if (nettoPrice != null)
          {
            return (double) nettoPrice * GetDiscountFactor(priceGroup);
          }

          return GetLPrice(structure, artAcc, priceGroup);
        }
      }

      foreach (var structure in ipcStructures.Where(structure => structure.ProductLevel == ProductLevels.ProductFamily))
      {
        var artAcc = structure.GetArticles().FirstOrDefault(art => art.Mlfb == article.Mlfb);
        if (null != artAcc)
        {
          var priceEdit = GetNettoEditLPrice(artAcc);
          if (priceEdit != null)
          {
            return (double)priceEdit;
          }

          var price = PriceHelper.GetPriceForElement(structure, artAcc, PriceType.L);
          if (null == price)
          {
            return 0;
          }

          return price.CurrentPriceCents/100.0;
        }
      }

      return 0;
    }

    /// <summary>
    /// Null when no settings are registered or the lookup throws.
    /// </summary>
    private IAppSettingsExtension GetIpcAppSettings()
    {
      try
      {
        return Cyravex.ServiceLocation.ServiceLocator.Current.TryGetInstance<IAppSettingsExtension>();
      }
      catch (Exception)
      {
        return null;
      }
    }

    /// <summary>
    /// First line is the current mlfb, then one line per configurable component with the text of
    /// its selected value, or of its first value when none is selected. A last line holds the
    /// properties text when it is not blank.
    /// </summary>
    private string GetIpcConfigurationSummaryAsString(IProductDefinitionGraph graph)
    {
      var result = IpcHelper.GetCurrentIpcConfigurationAsMlfb(graph);
      // Handle the component mlfb
      foreach (var configurableComponent in IpcHelper.GetConfigurableIpcComponents(graph))
      {
        var configurableComponentOptionList = IpcHelper.GetOptionListForConfigurableIpcComponent(graph, configurableComponent);
        // First throws when a component's option list has no values.
        var selectedListValue = graph.GetOptionListValuesFromOption(configurableComponentOptionList).FirstOrDefault(olv => olv.Selected) ??
                                graph.GetOptionListValuesFromOption(configurableComponentOptionList).First();
        // A missing text is null, which string.Format writes as an empty string, leaving an empty
        // line for that component.
        result = string.Format("{0}{1}{2}", result, Environment.NewLine, GetText(graph, selectedListValue, TextTypes.ListValue, "Text"));
      }

      // Handle the property component
      var propTextKey = GetText(graph, IpcHelper.GetIpcProperties(graph), TextTypes.IpcProperties, "Text");
      var line = !string.IsNullOrWhiteSpace(propTextKey) ? Environment.NewLine : string.Empty;
      return string.Format("{0}{1}{2}", result, line, propTextKey);
    }

    /// <summary>
    /// Each entry replaces the character at its key index with its value string: "ABCDE" with {2:
    /// "X"} becomes "ABXDE". An index at or past the string length makes Substring throw.
    /// </summary>
    private static string GetIpcMlfbWithSelectedPlainOption(IXGraph ipcTypeStructure, OptionListValue optionListValue, string currentMlfb)
    {
      var digitValueSetForOption = IpcHelper.CharactersAtIndexSetByConfigurableIpcOption(ipcTypeStructure as IProductDefinitionGraph, optionListValue);
      foreach (var changePostion in digitValueSetForOption)
      {
        currentMlfb = currentMlfb.Substring(0, changePostion.Key) + changePostion.Value + currentMlfb.Substring(changePostion.Key + 1);
      }
      return currentMlfb;
    }

    private string GetIpcMlfbWithSelectedZOption(OptionListValue optionListValue, string currentMlfb)
    {
      // LastIndexOf returns -1 when "-Z" is absent, so it is appended; once "-Z" sits at index 18
      // or later it is not added again.
      if (currentMlfb.LastIndexOf("-Z") < 18)
      {
        currentMlfb = currentMlfb + "-Z";
      }

      // Each call appends one space and the option's suffix, so "M-Z" with suffix "A01" becomes
      // "M-Z A01".
      return currentMlfb + " " + IpcZOptionsHelper.GetSuffixForListValue(optionListValue);
    }

    private IEnumerable<IXGraph> GetIpcTypeStructures(IEnumerable<string> ipcTypes, string ipcCapdFilePath)
    {
      try
      {
        // ToArray forces every load inside the try block, so a failure for any type yields an
        // empty list and discards graphs that loaded.
        return (from ipc in ipcTypes
                select GetIpcTypeStructure(ipc, ipcCapdFilePath, true)).ToArray();
      }
      catch (Exception ex)
      {
        _logger.Error(new Exception("Could not read all ipc-graphs", ex), this);
        return new List<IXGraph>();
      }
    }

    /// <summary>
    /// Returns the next number above lastName that no existing article port uses as its name.
    /// Example: ports "1" and "3" with lastName 0 give 1→2, then 3 is skipped and 4 is returned.
    /// </summary>
    private static int GetNextPortName(ISolutionGraph solutionGraph, Cyravex.Business.SelectionTool.Model.Article article, int lastName)
    {
      // Read once per call, so names handed out earlier in the same call are not in this list;
      // uniqueness among them rests on lastName only increasing.
      var ports = ArticleHelper.GetPorts(solutionGraph, article).ToList();
      do
      {
        lastName++;
      } while (ports.Any(port => port.Name == lastName.ToString(CultureInfo.InvariantCulture)));

      return lastName;
    }

    private Group GetSelectedProductType(IXGraph graph)
    {
      var structure = graph as IProductDefinitionGraph;
      if (null == structure)
      {
        return null;
      }
      return structure.GetSelectedProductType();
    }

    /// <summary>
    /// Builds a text id from "Ipc.&lt;selected type name&gt;" (empty name when none is selected),
    /// the element and the text type. A provider result that is empty, equal to the id, or equal to
    /// "Ipt." plus the id counts as not found and returns null.
    /// </summary>
    private string GetText(IXGraph graph, IGraphElement businessObject, TextTypes textType, string fallbackProperty)
    {
      if (null == businessObject)
      {
        return null;
      }

      var selectedType = GetSelectedProductType(graph);
      var key = _normalizedTextService.GetCatTextId(string.Format("{0}.{1}", "Ipc", (null != selectedType) ? selectedType.Name : string.Empty), businessObject, textType.ToString());
      var textValue = _textProvider.GetText(key);

      if (!(string.IsNullOrEmpty(textValue)) && (textValue != key) && (textValue != ("Ipt." + key)))
      {
        return textValue;
      }

      return null;
    }

    /// <summary>
    /// Returns the cached type graph for deviceTypeId after preselecting mlfb and reprocessing it;
    /// a null graph passes through, since PreSelectIpcOptions returns false for it.
    /// </summary>
    private IXGraph GetTypeGraphConfiguredForMlfb(string deviceTypeId, string mlfb)
    {
      var result = GetIpcTypeStructure(deviceTypeId);
      PreSelectIpcOptions(result, mlfb, true);
      return result;
    }

    /// <summary>
    /// Non-product graphs give null, a null level accepts any level, and a level mismatch throws.
    /// With the default, a family graph raises ArgumentException.
    /// </summary>
    private IProductDefinitionGraph IsIpcTypeStructure(IXGraph structure, ProductLevels? productLevel = ProductLevels.ProductType)
    {
      var resultStructure = structure as IProductDefinitionGraph;
      if (resultStructure == null)
      {
        return null;
      }

      if (!productLevel.HasValue)
      {
        return resultStructure;
      }

      if (resultStructure.ProductLevel != productLevel)
      {
        throw new ArgumentException(string.Format("structure has no product level like '{0}'", productLevel));
      }

      return resultStructure;
    }

        /// <summary>
        /// Ports are reconciled per plug type group by count, not by name. If a group has 2 ports
        /// and 3 are required, one port is created from the third required entry. If it has 3 and 1
        /// is required, the ports at positions 1 and 2 are removed. Groups no longer required lose
        /// all their ports.
        /// </summary>
        private void UpdateNetworkPorts(ISolutionGraph solutionGraph, Cyravex.Business.SelectionTool.Model.Network.NetworkInterface existingNetworkInterface, List<PortProperties> newPortsProperties)
        {
            var existingPorts = NetworkHelper.GetPorts(solutionGraph, existingNetworkInterface).ToList();
            var newGroups = newPortsProperties.GroupBy(port => port.PlugTypeGroup).ToList();
            var existingGroups = existingPorts.GroupBy(port => port.PlugTypeGroup).ToList();

            // update or add those ports that are required
            foreach (var newGroup in newGroups)
            {
                var existingGroup = existingGroups.FirstOrDefault(group => group.Key == newGroup.Key);

                // Starts after the ports that already exist in the group, so only the surplus
                // required entries are created.
                for (var i = null == existingGroup ? 0 : existingGroup.Count();
                          i < newGroup.Count();
                          i++)
                {
                    // create new port
                    var newPort = SolutionFactory.CreatePort(newGroup.ElementAt(i).NetworkPortName,
                                                             existingNetworkInterface,
                                                             newGroup.ElementAt(i).PlugTypeGroup,
                                                             newGroup.ElementAt(i).NetworkPortSort);
                    NetworkHelper.AddPorts(solutionGraph, existingNetworkInterface, new List<Port> { newPort });
                }
            }

            // delete ports that are not required any more
            foreach (var existingGroup in existingGroups)
            {
                var newGroup = newGroups.FirstOrDefault(group => group.Key == existingGroup.Key);
                // Existing ports up to the required count are kept with their current names.
                var keepPorts = (null == newGroup ? 0 : newGroup.Count());
                var existingPortList = existingGroup.ToList();
                for (var i = keepPorts; i < existingPortList.Count; i++)
                {
                    // delete specified port
                    NetworkHelper.DisconnectAndRemovePort(solutionGraph, existingPortList[i], existingNetworkInterface);
                }
            }
        }

    #endregion Private

    #endregion Methods
  }
}
