/*
 * Resolves the accessory types of catalog articles and works out which accessory article numbers
 * go with an article placed in a device slot. Types come from the product service's
 * "AccessoryType" property and are cached per article, while the user's accessory choices are kept
 * per accessory type. CalculateAccessoryMlfbs first picks preset accessories: a stored choice,
 * else the single article offered for the type, else the result of the calculator that Factory
 * returns for the device type. When a slot is given, it then maps those presets through the
 * accessory filter for the article's first type. The same filter drives group filtering and
 * HasAccessoriesType. GetLocaleText resolves display texts for articles, input elements and text
 * ids.
 */
namespace Cyravex.Base.Prism.SelectionTool.Services
{
    #region Using Directives
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Business.Model;
    using Business.ProductDefinition.Helper;
    using Business.ProductDefinition.Model;
    using Business.ProductDefinition.Model.BaseObjects;
    using Business.ProductDefinition.Model.Structure;
    using Business.SelectionTool.Model;
    using Business.SelectionTool.Services;
    using Cache;
    using Collections.Generic;
    using FrameworkExtension.Graph;
    using Graph;
    using Cyravex.Base.Locale;
    using Cyravex.Base.Prism.SelectionTool.Filters.Accessories;
    using Cyravex.Base.Services;
    using Cyravex.Base.ValueObjects.ModuleAccessories;
    using Globalization;
    using Logging;
    #endregion

    public class AccessoryTypeService : IAccessoryTypeService
    {
        #region Constants

        /// <summary>
        /// Used as one part of the normalized text program id that GetLocaleText builds for input
        /// elements.
        /// </summary>
        public const string ModuleAccessories = "ModuleAccessories";

        #endregion

        #region Fields

        /// <summary>
        /// Current accessory choice per accessory type. AddAccessoriesSelection replaces the entry
        /// for a type and RemoveAccessoriesChoice drops it. CalculatePreSetAccessories consults it
        /// before any other source.
        /// </summary>
        private readonly IDictionary<string, AccessoriesSelectionItem> _accessoriesSelection;
        private readonly IConfigurationWizardService _configurationWizardService;
        private readonly IGroupService _groupService;
        private readonly ILocaleAppComponent _localeAppComponent;
        private readonly ILocaleTextService _localeTextService;
        private readonly ILogger _logger;
        /// <summary>
        /// Accessory types per article number, filled by GetAccessoriesTypes. An article without a
        /// type is stored with an empty list, so it still counts as cached.
        /// </summary>
        private readonly ICache<string, IEnumerable<string>> _mlfbAccessoryTypeCache;
        private readonly IProductService _productService;
        private readonly ISolutionGraph _solutionGraph;

        #endregion

        #region Construction and Destruction

        public AccessoryTypeService(ILogger logger,
            IProductService productService,
            IGroupService groupService,
            IConfigurationWizardService configurationWizardService,
            ILocaleTextService localeTextService,
            ILocaleAppComponent localeAppComponent,
            ISolutionGraph solutionGraph)
        {
            _logger = logger;
            _productService = productService;
            _groupService = groupService;
            _configurationWizardService = configurationWizardService;
            _localeTextService = localeTextService;
            _localeAppComponent = localeAppComponent;
            _solutionGraph = solutionGraph;

            _mlfbAccessoryTypeCache = new Cache<string, IEnumerable<string>>();
            _accessoriesSelection = new Dictionary<string, AccessoriesSelectionItem>();
        }

        #endregion

        #region Services

        public void AddAccessoriesSelection(AccessoriesSelectionItem accessoriesSelectionItem)
        {
            // Keyed by the item's own AccessoryType, so a later item of the same type takes the
            // place of the earlier one.
            _accessoriesSelection.SetKeyValue(accessoriesSelectionItem.AccessoryType, accessoriesSelectionItem);
        }

        /// <summary>
        /// Presets are computed first, and without a slot they are returned unmapped. With a slot,
        /// only the article's first accessory type chooses the filter, and empty numbers the filter
        /// returns are dropped.
        /// </summary>
        public IEnumerable<string> CalculateAccessoryMlfbs(Device device, Slot slot, string articleMlfb)
        {
            var presetAccessories = this.CalculatePreSetAccessories(articleMlfb, device.DeviceTypeId);
            if (slot == null)
            {
                return presetAccessories;
            }

            var accessoryType = GetAccessoriesTypes(articleMlfb).FirstOrDefault();
            return this.MapAccesoryMlfbs(accessoryType, articleMlfb, presetAccessories, device, slot, _solutionGraph)
                       .Where(mlfb => !string.IsNullOrEmpty(mlfb));
        }

        #endregion

        #region Methods
        /// <summary>
        /// Returns the first source that answers: a stored selection for the article's first
        /// accessory type, then the single article the type reader lists, then the device-type
        /// calculator. An empty article number, device type or accessory type yields an empty list.
        /// </summary>
        private IEnumerable<string> CalculatePreSetAccessories(string mlfb, string deviceType)
        {
            // Maps every accessory type to its chosen numbers. The calculator on the last step
            // receives this whole map, not only the entry for the current type.
            var presetAccessories = _accessoriesSelection.ToDictionary(item => item.Key, item => item.Value.AccessoryMlfbs);

            if (string.IsNullOrEmpty(mlfb))
            {
                return new List<string>();
            }

            if (string.IsNullOrEmpty(deviceType))
            {
                return new List<string>();
            }

            var accessoryType = GetAccessoriesTypes(mlfb).FirstOrDefault();
            if (string.IsNullOrEmpty(accessoryType))
            {
                return new List<string>();
            }

            // Only null falls through, so a stored choice is returned even when it holds no
            // numbers.
            var existingAccessories = presetAccessories.GetKeyValue(accessoryType);
            if (existingAccessories != null)
            {
                return existingAccessories;
            }

            var singleItem = CheckForSingleAccessoryChoice(accessoryType, mlfb);
            if (!string.IsNullOrEmpty(singleItem))
            {
                return new List<string> { singleItem };
            }

            return Factory.GetAccessoriesCalculator(deviceType, _productService, _groupService).PreSetAccessories(presetAccessories, mlfb);
        }

        /// <summary>
        /// Returns the article number only when the type reader for mlfb lists exactly one article.
        /// Zero or several articles, or a null reader, give null, so the caller moves on to the
        /// calculator.
        /// </summary>
        private string CheckForSingleAccessoryChoice(string accessoryType, string mlfb)
        {
            if (string.IsNullOrEmpty(accessoryType))
            {
                return null;
            }

            if (string.IsNullOrEmpty(mlfb))
            {
                return null;
            }

            var accessoryTypeReader = GetAccessoryTypeReader(mlfb);
            var articles = accessoryTypeReader?.GetArticles().ToList();
            if (articles?.Count != 1)
            {
                return null;
            }

            return articles.First().Mlfb;
        }

        #endregion

        #region IAccessoryTypeService Members

        public event Action<AccessoriesSelectionItem> AccessoriesSelectionUpdated;

        /// <summary>
        /// Delegates to the filter chosen by accessory type, passing the Group items, device, slot
        /// and solution graph. A graph that is not an IProductDefinitionGraph raises
        /// ArgumentNullException for accessoryTypeGraph, just as null does. No Group items, an
        /// empty type or catalog number, or a null slot end the call with nothing filtered.
        /// </summary>
        public void FilterAccessoriesType(IXGraph accessoryTypeGraph, IEnumerable<IBusinessObject> accessoryGroups, string accessoryType,
            ISolutionGraph solutionGraph, string catalogMlfb, Slot targetSlot, Device device)
        {
            var productDefinitionGraph = accessoryTypeGraph as IProductDefinitionGraph;
            if (productDefinitionGraph == null)
            {
                throw new ArgumentNullException(nameof(accessoryTypeGraph));
            }

            if (accessoryGroups == null)
            {
                throw new ArgumentNullException(nameof(accessoryGroups));
            }

            if (solutionGraph == null)
            {
                throw new ArgumentNullException(nameof(solutionGraph));
            }

            // Only Group items are passed on; other business objects in accessoryGroups are
            // dropped.
            var configurationGroups = accessoryGroups.OfType<Group>().ToList();
            if (!configurationGroups.Any())
            {
                return;
            }

            if (string.IsNullOrEmpty(accessoryType) || string.IsNullOrEmpty(catalogMlfb))
            {
                return;
            }

            if (targetSlot == null)
            {
                return;
            }

            Factory.GetAccessoriesFilter(accessoryType, _productService, _groupService).
                FilterItems(productDefinitionGraph, catalogMlfb, configurationGroups, device, targetSlot, solutionGraph);
        }

        /// <summary>
        /// Gives at most one type per distinct article number. The cache answers only when every
        /// distinct number is already in it; otherwise all numbers are read again from the product
        /// service and the ones not yet cached are added. Example: for ("A","A","B") with A cached
        /// as [T1] and B unknown, there are two distinct numbers but one hit. Both are then
        /// queried, giving [T1] if B has no type, and B is cached with an empty list so the next
        /// call is served from the cache.
        /// </summary>
        public List<string> GetAccessoriesTypes(params string[] mlfbs)
        {
            if (mlfbs == null || !mlfbs.Any())
            {
                return new List<string>();
            }

            var mlfbList = mlfbs.Distinct().ToList();

            // An empty cached list is not null, so articles known to have no type still count as
            // hits.
            var checkCacheTypes = mlfbList.Select(mlfb => _mlfbAccessoryTypeCache.GetKeyValue(mlfb)).Where(cacheTypes => cacheTypes != null).ToList();
            if (checkCacheTypes.Count == mlfbList.Count)
            {
                return checkCacheTypes.SelectMany(types => types.ToList()).ToList();
            }

            var accessoryTypes = mlfbList.Where(mlfb => !string.IsNullOrEmpty(mlfb))
                                         .Select(mlfb => _productService.GetArticlePropertyValue(mlfb, "AccessoryType")
                                                            .AsString())
                                         .Where(accessoryType => !string.IsNullOrEmpty(accessoryType)).ToList();
            // Each article is cached with its own types only.
            foreach (var mlfb in mlfbs)
            {
                // Repeated numbers in mlfbs are skipped here because the first occurrence is
                // already cached when the next one is reached. An empty number is cached with an
                // empty list without querying the product service.
                if (!_mlfbAccessoryTypeCache.ContainsKey(mlfb))
                {
                    var ownType = string.IsNullOrEmpty(mlfb) ? null : _productService.GetArticlePropertyValue(mlfb, "AccessoryType").AsString();
                    _mlfbAccessoryTypeCache.Add(mlfb, string.IsNullOrEmpty(ownType) ? new List<string>() : new List<string> { ownType });
                }
            }
            return accessoryTypes;
        }

        public IAccessoryTypeReader GetAccessoryTypeReader(string mlfb)
        {
            return new AccessoryTypeReader(mlfb, _productService);
        }

        public IAccessoryTypeReader GetAccessoryTypeReader(string mlfb, IEnumerable<KeyValuePair<string, object>> inputOptions)
        {
            return new AccessoryTypeReader(mlfb, _productService, inputOptions);
        }

        public AccessoriesSelectionItem GetExistingAccessoryChoice(string accessoryType)
        {
            return _accessoriesSelection.GetKeyValue(accessoryType);
        }

        /// <summary>
        /// Articles get their id text. Input elements get text looked up by a program id built from
        /// their text id and owning product type, and other business objects give null. Strings are
        /// routed by text type to the text or product service, and any other object gives null. The
        /// article test runs first, so an object that is both an article and a business object
        /// takes the article path.
        /// </summary>
        public string GetLocaleText(object obj, TextTypes textType)
        {
            if (obj is IArticle)
            {
                return _productService.GetIdText(((IArticle)obj).Mlfb, _localeAppComponent.CurrentCulture, false);
            }

            if (obj is IBusinessObject)
            {
                // Asking for a Description selects the short form of the text id.
                var useShortName = textType == TextTypes.Description;

                string localeText = null;
                if (obj is InputElement)
                {
                    var inputElement = obj as InputElement;
                    var textId = inputElement.TextId;
                    // The product definition id stays empty when no ancestor group is flagged as a
                    // product type.
                    var productType = this.GetProductType(inputElement);
                    var productDefinitionId = null != productType ? productType.Name : string.Empty;
                    var programId = TextIdHelper.NormalizedTextsProgramId("ConfigurationWizard", ModuleAccessories, productDefinitionId, textId, useShortName);

                    localeText = _localeTextService.GetText(programId, _localeAppComponent.CurrentCulture);
                    // The text service hands back the program id itself when it has no text, and
                    // that echo is turned into null.
                    if (localeText == programId)
                    {
                        localeText = null;
                    }

                    // The suffix is appended only when a text was found. For a group named
                    // "Valve#-;-#2", everything after the first marker is added, giving localeText
                    // + " 2".
                    if (!string.IsNullOrEmpty(localeText) && obj is Group)
                    {
                        var group = obj as Group;
                        if (group.Name.Contains("#-;-#"))
                        {
                            var groupName = group.Name;
                            var tIndex = groupName.IndexOf("#-;-#", StringComparison.InvariantCultureIgnoreCase);
                            var suffix = groupName.Substring(tIndex + "#-;-#".Length);
                            localeText += " " + suffix;
                        }
                    }
                }

                return localeText;
            }

            if (obj is string)
            {
                switch (textType)
                {
                    case TextTypes.TechnicalText:
                    case TextTypes.General:
                        return _localeTextService.GetText(obj as string, _localeAppComponent.CurrentCulture);

                    case TextTypes.TechnicalData:
                    case TextTypes.Technical:
                        return _productService.GetTechnicalText(obj as string, _localeAppComponent.CurrentCulture);

                    case TextTypes.ShortDescription:
                    case TextTypes.Text:
                        return _productService.GetIdText(obj as string, _localeAppComponent.CurrentCulture, false);

                    case TextTypes.Description:
                        return _productService.GetDescription(obj as string, _localeAppComponent.CurrentCulture);

                    // Other text types return the string unchanged.
                    default:
                        return obj as string;
                }
            }

            return null;
        }

        /// <summary>
        /// Walks up the graph through the first incoming edge of each element until it meets a
        /// group flagged ProductType. It returns null at a ProductDefinition, at an element without
        /// incoming edges, or when an edge source is not an InputElement.
        /// </summary>
        private Group GetProductType(InputElement inputElement)
        {
            if ((null == inputElement) || (inputElement is ProductDefinition))
            {
                return null;
            }

            var group = inputElement as Group;
            if (null != group && group.ProductType)
            {
                return group;
            }

            var inEdge = inputElement.GetIncomingEdges().FirstOrDefault();
            if (inEdge == null)
            {
                return null;
            }

            var groupElement = inEdge.Source as InputElement;
            return this.GetProductType(groupElement);
        }

        public bool HasAccessoriesSelection(string accessoryType)
        {
            return _accessoriesSelection.ContainsKey(accessoryType);
        }

        /// <summary>
        /// True only when the article has an accessory type and the filter for that type confirms
        /// it for this slot and solution.
        /// </summary>
        public bool HasAccessoriesType(ISolutionGraph solutionGraph, string mlfb, Slot targetSlot)
        {
            var accessoryType = GetAccessoriesTypes(mlfb).FirstOrDefault();
            if (string.IsNullOrEmpty(accessoryType))
            {
                return false;
            }

            var accessoryFilter = Factory.GetAccessoriesFilter(accessoryType, _productService, _groupService);

            return accessoryFilter.HasAccessoriesType(mlfb, targetSlot, solutionGraph);
        }

        /// <summary>
        /// Selection is read from the group's Visible flag. Anything that is not a Group raises
        /// ArgumentNullException.
        /// </summary>
        public bool IsSelectedAccessoryGroup(IBusinessObject accessoryGroup)
        {
            var group = accessoryGroup as Group;
            if (null == group)
            {
                throw new ArgumentNullException(nameof(accessoryGroup));
            }

            return group.Visible;
        }

        /// <summary>
        /// Checks device, slot, solution graph and catalog number before delegating to the filter
        /// chosen by accessoryType. An empty catalog number also raises ArgumentNullException.
        /// </summary>
        public IEnumerable<string> MapAccesoryMlfbs(string accessoryType, string catalogMlfb, IEnumerable<string> accessoryMlfbs, Device device,
            Slot slot, ISolutionGraph solutionGraph)
        {
            if (null == device)
            {
                throw new ArgumentNullException(nameof(device));
            }

            if (null == slot)
            {
                throw new ArgumentNullException(nameof(slot));
            }

            if (solutionGraph == null)
            {
                throw new ArgumentNullException(nameof(solutionGraph));
            }

            if (string.IsNullOrEmpty(catalogMlfb))
            {
                throw new ArgumentNullException(nameof(catalogMlfb));
            }

            return Factory.GetAccessoriesFilter(accessoryType, _productService, _groupService).
                           MapAccesoryMlfbs(catalogMlfb, accessoryMlfbs, device, slot, solutionGraph);
        }

        /// <summary>
        /// Notifies subscribers with the stored choice for the type, or with null when the product
        /// data sets DontCacheAccessoriesSelection for that type. Nothing is raised for an empty
        /// type or for a type without a stored choice.
        /// </summary>
        public void RaiseAccessoriesSelectionUpdated(string accessoryType)
        {
            if (string.IsNullOrEmpty(accessoryType) || !HasAccessoriesSelection(accessoryType))
            {
                return;
            }

            var accessoriesSelection = GetExistingAccessoryChoice(accessoryType);
            if (_productService.GetPropertyValueById(accessoryType, "DontCacheAccessoriesSelection").AsBool())
            {
                accessoriesSelection = null;
            }

            AccessoriesSelectionUpdated?.Invoke(accessoriesSelection);
        }

        public void RemoveAccessoriesChoice(string accessoryType)
        {
            if (_accessoriesSelection.ContainsKey(accessoryType))
            {
                _accessoriesSelection.Remove(accessoryType);
            }
        }

        #endregion IAccessoryTypeService Members
    }
}
