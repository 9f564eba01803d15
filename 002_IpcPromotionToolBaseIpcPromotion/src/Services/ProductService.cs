/*
 * ProductService answers catalog, text, family and type queries from Ipc product-definition graphs
 * that _ipcService loads, mostly from the path in _appSettings.IpcCapdFilePath. It uses one family
 * structure, which holds the Ipc types and subfamily groups, and one type structure per Ipc type.
 * GetCatalog turns these graphs into CatalogItem trees by having AddNodesForParent and
 * AddArticleGroups call each other, and each child gets a dotted Position built from its parent's.
 * At the root the type catalog comes first, and OptimizedFamilyItemsPositions moves the family
 * items behind it; GetCatalogItem, HasChildren and the search then walk these trees by Position or
 * Text. The only state kept between calls is _ipcTypeGroups, which is filled on the first
 * GetIpcTypeStructures call and reused afterwards.
 */
namespace IpcPromotionTool.Base.IpcPromotionTool.Services
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using System.Linq;
    using Cyravex;
    using Cyravex.Base.Services;
    using Cyravex.Base.Settings;
    using Cyravex.Business.Model;
    using Cyravex.Business.ProductDefinition.Helper.Ipc;
    using Cyravex.Business.ProductDefinition.Model;
    using Cyravex.Business.ProductDefinition.Model.Article;
    using Cyravex.Business.ProductDefinition.Model.BaseObjects;
    using Cyravex.Business.ProductDefinition.Model.Structure;
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Business.SelectionTool.Model.Network;
    using Cyravex.Business.SelectionTool.Model.ValueObjects;
    using Cyravex.Business.SelectionTool.Services;
    using Cyravex.Business.ValueObjects;
    using Cyravex.Graph;
    using Cyravex.Logging;
    using Cyravex.PropertyGrid;
    using Cyravex.ServiceLocation;
    using Cyravex.Units;
    using global::IpcPromotionTool.Base.IpcPromotionTool.DeliveryItems;
    using global::IpcPromotionTool.Base.IpcPromotionTool.Settings;
    using Article = Cyravex.Business.SelectionTool.Model.Article;
    using NetworkInterface = Cyravex.Business.SelectionTool.Model.Network.NetworkInterface;
    using ProductArticle = Cyravex.Business.ProductDefinition.Model.Article.Article;

    /// <summary>
    /// Implements IProductService for Ipc devices; apart from the _ipcTypeGroups cache every member
    /// reloads what it needs, so no call has to come before another.
    /// </summary>
    public class ProductService : IProductService
    {
        /// <summary>
        /// Supplies IpcCapdFilePath, the path most structure loads pass to _ipcService;
        /// GetArticlePropertyValue resolves its own settings and service through
        /// ServiceLocator.Current instead of using these fields.
        /// </summary>
        private readonly IAppSettings _appSettings;
        private readonly IIpcService _ipcService;
        private readonly ILogger _logger;
        private readonly ITextService _textService;

        /// <summary>
        /// all ipc structures without family structure
        /// </summary>
        private List<IXGraph> _ipcTypeGroups;

        public ProductService(ILogger logger, IIpcService ipcService, IAppSettings appSettings, ITextService textService)
        {
            _logger = logger;
            _ipcService = ipcService;
            _appSettings = appSettings;
            _textService = textService;
        }

        #region private methods

        /// <summary>
        /// Builds a CatalogItem for each ArticleGroup with an incoming edge from parentElement,
        /// then fills its Children by calling AddNodesForParent on the group's own node, so the two
        /// methods recurse down the graph until a group has neither subgroups nor articles.
        /// </summary>
        private IEnumerable<CatalogItem> AddArticleGroups(IProductDefinitionGraph typeGraph, CatalogItem parentCatalogItem, InputElement parentElement)
        {
            // Groups directly under the root item (no ParentCatalogItem) are always prefixed "0",
            // whatever the root's own Position is; deeper groups use the parent's Position.
            var parentCatalogItemPosition = "0";

            if (null != parentCatalogItem.ParentCatalogItem)
            {
                parentCatalogItemPosition = parentCatalogItem.Position;
            }

            // The counter is incremented inside the select, and ToList runs the query once, so
            // groups are numbered 0, 1, 2 in GetArticleGroups order. Example: two groups under the
            // root become "0.0" and "0.1", and a first subgroup of "0.1" becomes "0.1.0".
            var articleGroupPosition = 0;

            // The group's Id becomes the CatalogItem Id, which lets the loop below find the
            // matching InputElement by comparing folder.Id with node Ids.
            var articleGroups = (from ArticleGroup ag in typeGraph.GetArticleGroups()
                                 where typeGraph.GetNodesFromIncomingEdges(ag).Any(nd => nd.Id == parentElement.Id)
                                 select new CatalogItem(ag.Id, ag.Name, null, null, parentCatalogItem)
                                 {
                                     Position =
                                         parentCatalogItemPosition + "." + (articleGroupPosition++).ToString(CultureInfo.InvariantCulture)
                                 }).ToList();

            // Children are assigned as materialized lists, so the whole subtree of every group is
            // built before this method returns.
            foreach (var folder in articleGroups)
            {
                var result = AddNodesForParent(typeGraph,
                                               folder,
                                               typeGraph.Nodes.OfType<InputElement>().FirstOrDefault(nd => nd.Id == folder.Id));

                folder.Children = result.ToList();
            }

            return articleGroups;
        }

        /// <summary>
        /// Recursive
        /// </summary>
        /// <param name="typeGraph"></param>
        /// <param name="parentCatalogItem"></param>
        /// <param name="parentElement"></param>
        /// <returns></returns>
        private IEnumerable<CatalogItem> AddNodesForParent(IProductDefinitionGraph typeGraph, CatalogItem parentCatalogItem, InputElement parentElement)
        {
            // Returns the article groups first, then the articles linked to parentElement by an
            // incoming edge, ordered by Text; articles use their Mlfb as the CatalogItem Id.
            var groups = AddArticleGroups(typeGraph, parentCatalogItem, parentElement);

            // Only ArticleTypes.Normal articles are listed; articles of any other type in the
            // graph never appear in the catalog.
            var articles = (from ProductArticle art in typeGraph.GetArticles()
                            where typeGraph.GetNodesFromIncomingEdges(art).Any(nd => nd.Id == parentElement.Id)
                            where art.ArticleType == ArticleTypes.Normal
                            orderby art.Text
                            select new CatalogItem(art.Mlfb, art.Text, art.ArticleType.ToString(), "Article", parentCatalogItem)).
                ToList();

            // Articles are numbered after the article groups (from 1 when there are no groups),
            // so a group and an article under the same parent never share a position.
            var firstArticleIndex = Math.Max(groups.Count(), 1);
            // Example: parent "0.1" with no groups and two articles gives firstArticleIndex 1, so
            // "0.1.1" and "0.1.2". Parent "0" with groups "0.0" and "0.1" and three articles gives
            // "0.2", "0.3", "0.4". An article item that already carries a Position only gets
            // ".index" appended.
            for (int i = 0; i < articles.Count(); i++)
            {
                if (string.IsNullOrEmpty(articles[i].Position))
                {
                    articles[i].Position = parentCatalogItem.Position + "." + (firstArticleIndex + i);
                }
                else
                {
                    articles[i].Position += "." + (firstArticleIndex + i);
                }
            }

            // Concat is lazy, but both inputs are already lists, so enumerating the result twice
            // yields the same item objects with the same positions.
            return groups.Concat(articles);
        }

        /// <summary>
        /// Depth-first search by Position: each item is compared, then its direct children, then
        /// the children's subtrees, before the next sibling is tried. The result is null when
        /// nothing matches or the list is empty. Example: searching "0.1.2" in ["0.0", "0.1"]
        /// checks "0.0", its children and its subtree, then reaches "0.1" and finds the direct
        /// child "0.1.2".
        /// </summary>
        private static CatalogItem GetCatalogItem(string catalogPosition, IEnumerable<CatalogItem> catalogItems)
        {
            CatalogItem catalogItem = null;

            foreach (var item in catalogItems)
            {
                if (item.Position == catalogPosition)
                {
                    return item;
                }

                // SingleOrDefault throws if two direct children share the position being searched.
                catalogItem = item.Children.SingleOrDefault(c => c.Position == catalogPosition);

                // The subtree is searched only when no direct child matches; a hit there returns
                // at once, otherwise the loop moves on and catalogItem is null again at the end.
                if (null == catalogItem)
                {
                    catalogItem = GetCatalogItem(catalogPosition, item.Children);
                }

                if (null != catalogItem)
                {
                    return catalogItem;
                }
            }

            return catalogItem;
        }

        /// <summary>
        /// Gibt die Ipc Typ Strukturen zurück, ohne die Familien Struktur.
        /// </summary>
        /// <param name="withFamilyStructure">true, wenn die Familien Struktur mit ausgegeben werden soll.</param>
        /// <returns></returns>
        private List<IXGraph> GetIpcTypeStructures(bool withFamilyStructure = false)
        {
            // Once filled, the cached list is returned on every later call whatever
            // withFamilyStructure says, so the first call decides whether the family structure
            // sits at the end of the list; GetIdText calls this with true.
            if (null != _ipcTypeGroups)
            {
                return _ipcTypeGroups;
            }

            // Tree aller Ipc Typen
            var ipcStructure = _ipcService.GetIpcFamilyStructure(_appSettings.IpcCapdFilePath) as IProductDefinitionGraph;

            // The as cast yields null when the loaded graph is not an IProductDefinitionGraph, and
            // that case is reported the same way as a failed load.
            if (null == ipcStructure)
            {
                throw new Exception("ipc family structure could not load");
            }

            var ipcTypeGroups = _ipcService.GetIpcTypes(ipcStructure);

            // One type structure is loaded per type group, looked up by the group's Name, and
            // ToList loads all of them now; an exception here leaves the cache unset, so the next
            // call tries again.
            _ipcTypeGroups = ipcTypeGroups.Select(ipcTypeGroup => _ipcService.GetIpcTypeStructure(ipcTypeGroup.Name, _appSettings.IpcCapdFilePath)).ToList();

            if (withFamilyStructure)
            {
                // Appended last, so callers using FirstOrDefault over these graphs meet nodes from
                // the type structures before nodes from the family structure.
                _ipcTypeGroups.Add(ipcStructure);
            }

            return _ipcTypeGroups;

        }

        /// <summary>
        /// Familien- und Typkatalog zu einem Katalog kombinieren.
        /// Dazu die Typ-Katalogeinträge nach den Familien-Katalogeinträgen verschieben.
        /// </summary>
        /// <param name="catalogItems"></param>
        /// <param name="lastTypCatalogItem"></param>
        private void OptimizedFamilyItemsPositions(IEnumerable<CatalogItem> catalogItems, CatalogItem lastTypCatalogItem)
        {
            // GetCatalog builds both catalogs under the same root, so both start at "0.0"; this
            // shifts the family items so they follow the last type item. Example: with last type
            // item "0.4", lastTypeIndex is 4, family items "0.0" and "0.1" become "0.5" and "0.6",
            // and a child "0.0.2" becomes "0.5.2". Without a type item nothing changes.
            if (null == lastTypCatalogItem)
            {
                return;
            }

            // Positions are changed in place on the caller's items; when catalogItems is not a
            // List<CatalogItem>, the empty fallback list means no item is renumbered.
            var result = catalogItems as List<CatalogItem> ?? new List<CatalogItem>();

            // A last type item with more than one dot, such as "0.1.3", is not a first-level
            // position, and the family items keep their positions.
            if (lastTypCatalogItem.Position.Count(cahr => cahr == '.') > 1)
            {
                return;
            }

            int lastTypeIndex;

            // Replace removes every "0." substring, so "0.12" parses as 12; a position that does
            // not parse leaves the family items unchanged.
            if (!int.TryParse(lastTypCatalogItem.Position.Replace("0.", ""), out lastTypeIndex))
            {
                return;
            }

            for (var i = 0; i < result.Count; i++)
            {
                // The top-level family items are renumbered, and the position prefix of their
                // descendants is updated to match.
                var oldPosition = result[i].Position;
                // The new index is i + lastTypeIndex + 1; with lastTypeIndex 4 the third family
                // item (i = 2) becomes "0.7".
                result[i].Position = string.Format("0.{0}", i + (lastTypeIndex + 1));
                // The dot appended to both prefixes keeps renumbering of "0.1" from touching
                // descendants of "0.10".
                ReplacePositionPrefix(result[i].Children, oldPosition + ".", result[i].Position + ".");
            }
        }

        /// <summary>
        /// Walks the whole subtree and rewrites each Position that starts with oldPrefix, compared
        /// ordinally, keeping the rest after the prefix. Items with a null Position are left as
        /// they are, but their children are still visited.
        /// </summary>
        private static void ReplacePositionPrefix(IEnumerable<CatalogItem> children, string oldPrefix, string newPrefix)
        {
            foreach (var child in children)
            {
                if (null != child.Position && child.Position.StartsWith(oldPrefix, StringComparison.Ordinal))
                {
                    child.Position = newPrefix + child.Position.Substring(oldPrefix.Length);
                }

                ReplacePositionPrefix(child.Children, oldPrefix, newPrefix);
            }
        }

        /// <summary>
        /// Collects the Position of every descendant whose Text contains text, using the
        /// case-sensitive ordinal match of string.Contains. The items passed in are not tested
        /// themselves, only their children at each level. For each catalog, the matches among its
        /// direct children come before matches deeper in its subtree.
        /// </summary>
        private static List<string> SearchInCatalog(string text, IEnumerable<CatalogItem> catalogs)
        {
            List<string> positions = new List<string>();

            foreach (var catalog in (catalogs as IList<CatalogItem> ?? catalogs.ToList()))
            {
                positions.AddRange(catalog.Children.Where(c => c.Text.Contains(text)).Select(c => c.Position));
                positions.AddRange(SearchInCatalog(text, catalog.Children));
            }
            return positions;
        }
        #endregion

        #region IProductService Members

        public IEnumerable<Tuple<string, ValueWithUnit>> GetTechnicalDatas(string id)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<TechnicalStructureObject> GetTechnicalStructure(string productGroupId)
        {
            throw new NotImplementedException();
        }

        public Dictionary<PropertyGridItem, IEnumerable<Condition>> GetArticleProperties(DeviceFamily deviceFamily, DeviceType deviceType)
        {
            throw new NotImplementedException();
        }

        public IList<PropertyGridItem> GetDeviceProperties(DeviceFamily deviceFamily, DeviceType deviceType)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<PropertyGridItem> GetLimits(DeviceFamily deviceFamily, DeviceType deviceType)
        {
            throw new NotImplementedException();
        }

        public List<PropertyGridItem> GetHwConfigInformations(DeviceType deviceType)
        {
            throw new NotImplementedException();
        }

        public bool AllowToSelectSlot(Slot slot, IArticle article, bool currentSelectionStatus, string deviceTypeId, ISolutionGraph graph)
        {
            throw new NotImplementedException();
        }

        public bool AllowToSelectSlot(Slot slot, string mlfb, bool currentSelectionStatus, string deviceTypeId, ISolutionGraph graph)
        {
            throw new NotImplementedException();
        }

        public bool CheckMlfbByRelations(string mlfb, string deviceType, string context, out string textId, int? mlfbPosition = null, string mlfbValue = null)
        {
            throw new NotImplementedException();
        }

        public bool CheckMlfbExists(string mlfb, EditionsFilterMode editionsFilterMode)
        {
            throw new NotImplementedException();
        }

        public IDecisionGraph CreateDecisionGraph(DeviceFamily product)
        {
            throw new NotImplementedException();
        }

        public IDecisionGraph CreateDecisionGraph(CatalogItem deviceFamilyLayer)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Loads the family structure (throwing when that fails) and returns its ProductFamily name
        /// as the first family, so a successful result always has at least one entry.
        /// </summary>
        public List<DeviceFamily> GetAllDeviceFamilies()
        {
            // Tree aller Ipc Typen
            var ipcStructure = _ipcService.GetIpcFamilyStructure(_appSettings.IpcCapdFilePath) as IProductDefinitionGraph;

            if (null == ipcStructure)
            {
                throw new Exception("ipc family structure could not load");
            }

            var topLevelFamilyName = ipcStructure.GetProductDefinition().ProductFamily.ToString();

            // Only groups flagged IsSubFamily count; example: subfamily groups B (Sorting 2) and A
            // (Sorting 1) give [top-level family, A, B].
            var deviceFamilies = (from Group @group in ipcStructure.GetInputElements<Group>()
                                  where @group.IsSubFamily
                                  orderby @group.Sorting
                                  select new DeviceFamily(@group.Name)).ToList();

            return (new[] { new DeviceFamily(topLevelFamilyName) }).Concat(deviceFamilies).ToList();
        }

        public IEnumerable<DeviceType> GetAllDeviceTypes(EditionsFilterMode editionsMode)
        {
            throw new NotImplementedException();
        }

        public ProductStatus GetProductStatusMlfbExistsInSubstituteWildCards(string mlfb, char wildCard)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<string> GetAllMlfb(EditionsFilterMode editionsFilterMode)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<string> GetArticleGroupMembers(string deviceType, EditionsFilterMode editionsFilterMode,
                                                          params string[] groupNames)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<string> GetArticleGroupNames(string mlfb)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<Tuple<string, string, string>> GetArticleImageCustomizeProperties(string mlfb)
        {
            throw new NotImplementedException();
        }

        public Dictionary<string, string> GetArticleImageProperties(string mlfb, string grahpicType, string deviceType = null)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<ArticlePinAssignment> GetArticlePinAssignment(string articleMlfb)
        {
            throw new NotImplementedException();
        }

        public Dictionary<string, ValueWithUnit> GetArticlePmdDatas(string mlfb)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Answers a fixed set of keys, and only BasicMlfb looks at id; any other key logs a
        /// warning and returns null rather than a ValueWithUnit, so callers must check for null.
        /// </summary>
        public ValueWithUnit GetArticlePropertyValue(string id, string propertyKey)
        {
            switch (propertyKey)
            {
                // Both flags are the Bool value "false" for every id.
                case "ArticleNotForDeviceCreation":
                case "NeedArticleForDeviceCreation":
                    return ValueWithUnit.Create("false", Unit.Bool);

                // Quantity keys yield a null Number value, not a null reference.
                case "MinProposedOrderQuantity":
                case "PriceQuantityUnit":
                case "PackagingUnit":
                    return ValueWithUnit.CreateNull(Unit.Number);

                // id is matched against the names of the Group nodes among the Ipc types; an
                // unknown id gives a null String value, and a known one gives the base Mlfb that
                // _ipcService derives from the type's structure and group.
                case "BasicMlfb":
                    var appSettings = ServiceLocator.Current.GetInstance<IAppSettings>();
                    var ipcService = ServiceLocator.Current.GetInstance<IIpcService>();

                    IXGraph familyStructure = ipcService.GetIpcFamilyStructure(appSettings.IpcCapdFilePath, true);
                    var ipcType = ipcService.GetIpcTypes(familyStructure).OfType<Group>().FirstOrDefault(t => t.Name == id);

                    if (null == ipcType)
                    {
                        return ValueWithUnit.CreateNull(Unit.String);
                    }

                    var ipcTypeStructure = ipcService.GetIpcTypeStructure(ipcType.Name, appSettings.IpcCapdFilePath, true) as IProductDefinitionGraph;
                    var basicMlfb = ipcService.GetBaseMlfb(ipcTypeStructure, ipcType);
                    return ValueWithUnit.Create(basicMlfb, Unit.String);
            }

            _logger.Warning(new Exception($"unknown specified property key '{propertyKey}'."), this);
            return null;
        }

        public IEnumerable<ValueWithUnit> GetArticlePropertyValues(string mlfb, string propertyKey)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Without a deviceType the result is null. A non-base article found by mlfb in the type
        /// structure returns its Text locale text. Otherwise the mlfb is applied as a preselection
        /// to the type structure and its MlfbText is returned, or null if the type is unknown or
        /// the preselection fails.
        /// </summary>
        public string GetArticleText(string mlfb, CultureInfo cultureInfo, string deviceType = null)
        {
            if (string.IsNullOrEmpty(deviceType))
            {
                return null;
            }

            // Tree aller Ipc Typen
            var ipcStructure = _ipcService.GetIpcFamilyStructure(_appSettings.IpcCapdFilePath) as IProductDefinitionGraph;

            if (null == ipcStructure)
            {
                throw new Exception("ipc family structure could not load");
            }

            // The type structure is looked up by deviceType name; a null result means there is no
            // such type.
            var structure = _ipcService.GetIpcTypeStructure(deviceType, null, true);

            if (null == structure)
            {
                return null;
            }

            var article = _ipcService.GetArticle(structure, mlfb);

            if (null != article)
            {
                // A missing IsBaseArticle property, or one that converts to false, marks a real
                // article; Convert.ToBoolean accepts a bool or a "True"/"False" string and throws
                // FormatException for other strings.
                var isBaseArticle = article.GetProperty("IsBaseArticle");

                if (null == isBaseArticle || !Convert.ToBoolean(isBaseArticle))
                {
                    return _ipcService.GetLocaleText(structure, article, TextTypes.Text);
                }
            }

            // This path is reached for base articles and for an mlfb with no article node;
            // GetLocaleText is then called without an article, so the text comes from the
            // structure's current selection.
            if (!_ipcService.PreSelectIpcOptions(structure, mlfb, false))
            {
                return null;
            }


            return _ipcService.GetLocaleText(structure, null, TextTypes.MlfbText);
        }

        /// <summary>
        /// Tries the Ipc type structures in order and stops at the first one for which
        /// PreSelectIpcOptions with false succeeds; that structure is checked again with true and
        /// that result is returned. The result is false when no type accepts the mlfb.
        /// </summary>
        public bool IsIpc(string mlfb)
        {
            var ipcStructure = _ipcService.GetIpcFamilyStructure(useCache: true);


            // Select is lazy, so type structures are loaded one at a time and only until
            // FirstOrDefault finds a match.
            var ipcProducts = _ipcService.GetIpcTypes(ipcStructure).Select(ipcType => _ipcService.GetIpcTypeStructure(ipcType.Name, useCache: true));

            var product = ipcProducts.FirstOrDefault(typeStructure => _ipcService.PreSelectIpcOptions(typeStructure, mlfb, false));

            if (product == null)
            {
                return false;
            }

         

            return _ipcService.PreSelectIpcOptions(product, mlfb, true); 
        }

        public string GetArticleText(string mlfb, CultureInfo cultureInfo, Device device)
        {
            // A null device passes a null device type, which makes the string overload return
            // null.
            return GetArticleText(mlfb, cultureInfo, null == device ? null : device.DeviceTypeId);
        }

        /// <summary>
        /// Returns "A" for any non-null article whose IsBaseArticle property does not equal the
        /// string "True" under object.Equals; base articles and a null article give null.
        /// </summary>
        public string GetArticleType(Article article)
        {
            if (null != article && !Equals(article.GetProperty("IsBaseArticle"), bool.TrueString))
            {
                return "A";
            }

            return null;
        }

        public string GetArticleType(string mlfb)
        {
            // Wraps the mlfb in a new Article and applies the same rule as the Article overload.
            return GetArticleType(new Article(mlfb));
        }

        public IEnumerable<string> GetArticlesByProperties(DeviceType deviceType, string articleGroup,
                                                           EditionsFilterMode editionsFilterMode,
                                                           Dictionary<string, string> properties = null)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<string> GetArticlesByProperties(string deviceType, string articleGroup,
                                                           EditionsFilterMode editionsFilterMode,
                                                           Dictionary<string, string> properties = null)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<string> GetArticlesByProperties(string deviceType, string articleGroup,
                                                           EditionsFilterMode editionsFilterMode,
                                                           Dictionary<string, ValueWithUnit> properties)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<string> GetArticlesByProperties(DeviceType deviceType, string articleGroup,
                                                           EditionsFilterMode editionsFilterMode,
                                                           Dictionary<string, ValueWithUnit> properties)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<string> GetArticlesForDeviceType(string deviceTypeId, bool onlyArticlesForDeviceCreation,
                                                            EditionsFilterMode editionsFilterMode, bool reorderSiplus = false)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// A root item (no ParentCatalogItem) yields the whole first level: the type catalog items
        /// followed by the family catalog items shifted behind them. Any other item is looked up by
        /// Id among the type graph's InputElements and expanded one level with its full subtree, or
        /// gives an empty result when no node has that Id.
        /// </summary>
        public IEnumerable<CatalogItem> GetCatalog(string deviceTypeId, CatalogItem parentCatalogItem)
        {
            // Tree aller Ipc Typen
            var familyStructure = _ipcService.GetIpcFamilyStructure(_appSettings.IpcCapdFilePath) as IProductDefinitionGraph;

            if (null == familyStructure)
            {
                throw new Exception("ipc family structure could not load");
            }

            // An unknown deviceTypeId, or a graph that is not an IProductDefinitionGraph, yields
            // an empty catalog instead of an exception.
            var typeGraph = _ipcService.GetIpcTypeStructure(deviceTypeId, _appSettings.IpcCapdFilePath) as IProductDefinitionGraph;

            if (null == typeGraph)
            {
                return Enumerable.Empty<CatalogItem>();
            }

            var subFamilyStructure = _ipcService.GetIpcFamilyStructure(_appSettings.IpcCapdFilePath) as IProductDefinitionGraph;

            if (null == subFamilyStructure)
            {
                return Enumerable.Empty<CatalogItem>();
            }


            if (parentCatalogItem.ParentCatalogItem == null)
            {
                // Each catalog starts from its graph's product-definition node, so only groups and
                // articles linked from that node form the first level.
                var result = AddNodesForParent(typeGraph, parentCatalogItem, typeGraph.GetProductDefinition()).ToList();

                var items = AddNodesForParent(subFamilyStructure, parentCatalogItem, subFamilyStructure.GetProductDefinition()).ToList();

                // If the type catalog produced no items, the family items keep their positions.
                OptimizedFamilyItemsPositions(items, result.LastOrDefault());

                // Family items are appended after the type items, so positions rise in list order,
                // for example "0.0" to "0.4" for type items and then "0.5" onward.
                result.AddRange(items);


                return result;
            }
            // Because the lookup goes by Id, expanding a child works only for items whose Id
            // matches an InputElement of this type graph.
            var element = typeGraph.Nodes.OfType<InputElement>().FirstOrDefault(nd => nd.Id == parentCatalogItem.Id);


            if (element != null)
            {
                return AddNodesForParent(typeGraph, parentCatalogItem, element);
            }

            return Enumerable.Empty<CatalogItem>();
        }

        public CatalogItem GetCatalogParent(CatalogItem source, Func<CatalogItem, bool> predicate)
        {
            throw new NotImplementedException();
        }

        public CatalogItem GetCatalogParent(string position, string device)
        {
            throw new NotImplementedException();
        }

        public string GetCatalogType(Device device)
        {
            throw new NotImplementedException();
        }

        public string GetCatalogType(string deviceTypeId)
        {
            throw new NotImplementedException();
        }

        public string GetColorCodeLabel(string colorLabelType)
        {
            throw new NotImplementedException();
        }

        public DataTable GetDevicesFeaturesCompareDataTable(IEnumerable<string> deviceTypeIds)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<string> GetCompareProperties(string deviceFamily)
        {
            throw new NotImplementedException();
        }

        public IDecisionGraph GetDecisionGraphByDeviceType(string deviceType)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// id must not be null, since EndsWith is called on it. Example: "X" is first looked up as
        /// "X.Description" in the text service; if that gives nothing, the Ipc type group named "X"
        /// supplies its Description. An id already ending in ".Description" is looked up unchanged,
        /// and the fallback then searches for a group with that full name.
        /// </summary>
        public string GetDescription(string id, CultureInfo culture, string preferredDescriptionType = null)
        {
            string translationId = id;
            if (!translationId.EndsWith(".Description"))
            {
                translationId += ".Description";
            }

            string text = _textService.GetText(translationId, culture);
            // An empty text counts as missing, the same as null.
            if (!string.IsNullOrEmpty(text))
            {
                return text;
            }

            // Tree aller Ipc Typen
            var ipcStructure = _ipcService.GetIpcFamilyStructure(_appSettings.IpcCapdFilePath) as IProductDefinitionGraph;

            if (null == ipcStructure)
            {
                throw new Exception("ipc family structure could not load");
            }

            // The fallback compares the id as given, without the suffix, against type names; a
            // non-Group node with that name also leads to null.
            var group = _ipcService.GetIpcTypes(ipcStructure).FirstOrDefault(item => item.Name == id) as Group;

            if (null == group)
            {
                return null;
            }

            return group.Description;
        }

        public string GetDeviceCatalogPosition(Device device)
        {
            throw new NotImplementedException();
        }

        public string GetDeviceCatalogPosition(string deviceTypeId)
        {
            throw new NotImplementedException();
        }

        public List<DeviceFamily> GetDeviceFamilies(EditionsFilterMode editionsFilterMode)
        {
            throw new NotImplementedException();
        }

        public DeviceFamily GetParentDeviceFamily(string deviceTypeId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// "UnknownDeviceType" maps straight to "UnknownDeviceFamily" without loading anything.
        /// Otherwise the type group with that name is found and its subfamily from
        /// DeliveryItemHelper.GetSubFamily names the result; a missing type or subfamily gives
        /// null.
        /// </summary>
        public DeviceFamily GetDeviceFamily(string deviceTypeId)
        {
            if (deviceTypeId == "UnknownDeviceType")
            {
                return new DeviceFamily("UnknownDeviceFamily");
            }

            // Tree aller Ipc Typen
            var ipcStructure = _ipcService.GetIpcFamilyStructure(_appSettings.IpcCapdFilePath) as IProductDefinitionGraph;

            if (null == ipcStructure)
            {
                throw new Exception("ipc family structure could not load");
            }

            var deviceType = _ipcService.GetIpcTypes(ipcStructure).FirstOrDefault(item => item.Name == deviceTypeId) as Group;



            if (null == deviceType)
            {
                return null;
            }

            var family = DeliveryItemHelper.GetSubFamily(ipcStructure, deviceType);

            if (family != null)
            {
                return new DeviceFamily(family.Name);
            }


            return null;
        }

        public MigrationTargetInfo GetDeviceMigrationMappingForMlfb(string sourceDeviceFamily, string targetDeviceFamily, string articleMlfb)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<string> GetDeviceTypesIdForArticle(string mlfb, EditionsFilterMode editionsFilterMode)
        {
            throw new NotImplementedException();
        }

        public int GetDeviceTypeSort(string deviceTypeId, string familyName)
        {
            throw new NotImplementedException();
        }

        public string GetDeviceTypeText(DeviceType deviceType, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public string GetDeviceTypeText(string deviceType, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The family name "Ipc" returns every Ipc type; any other name returns only the types
        /// whose subfamily has exactly that name, in GetIpcTypes order, and an unknown name gives
        /// an empty list. Each DeviceType carries the deviceFamily that was passed in, which must
        /// not be null.
        /// </summary>
        public IEnumerable<DeviceType> GetDeviceTypes(DeviceFamily deviceFamily, EditionsFilterMode editionsFilterMode)
        {       
            // Tree aller Ipc Typen
            var familyStructure = _ipcService.GetIpcFamilyStructure(_appSettings.IpcCapdFilePath) as IProductDefinitionGraph;

            if (null == familyStructure)
            {
                throw new Exception("ipc family structure could not load");
            }

            // OfType<Group> drops type nodes that are not Group before any name is compared.
            var typeNodes = _ipcService.GetIpcTypes(familyStructure).OfType<Group>().ToList();

            // string == compares ordinally and case-sensitively, so "ipc" does not select all
            // types.
            if (deviceFamily.Name == "Ipc")
            {
                return typeNodes.Select(t => new DeviceType(t.Name, deviceFamily)).ToList();
            }

            // Types whose subfamily lookup returns null are dropped and never match any family.
            var ipcTypes =
                typeNodes.Select(
                    ipcType => new {ipcType, subFamily = DeliveryItemHelper.GetSubFamily(familyStructure, ipcType)}).
                Where(c => null != c.subFamily && c.subFamily.Name == deviceFamily.Name).
                Select(c => new DeviceType(c.ipcType.Name, deviceFamily));

            return ipcTypes.ToList();
        }

        public IEnumerable<DeviceType> GetDeviceTypesForArticle(Article article, EditionsFilterMode editionsFilterMode)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<DeviceType> GetDeviceTypesForArticle(string mlfb, EditionsFilterMode editionsFilterMode)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<CatalogItem> GetFilteredItems(Slot slot, Device device, ISolutionGraph solutionGraph,
                                                         CatalogItem parentCatalogItem)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// hier ist schon das filtern passiert
        /// </summary>
        /// <param name="solutionGraph"></param>
        /// <param name="device"></param>
        /// <param name="catalogId"></param>
        /// <param name="parent"> </param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public IEnumerable<CatalogItem> GetFilteredAccessoryCatalogItems(ISolutionGraph solutionGraph, Device device,
                                                                         string catalogId, CatalogItem parent,
                                                                         CultureInfo culture)
        {
            // Only catalogId and parent reach GetCatalog: catalogId is used as the device type id,
            // and parent decides between root and child expansion.
            return this.GetCatalog(catalogId, parent);
        }

        public string GetGsdFile(string deviceType, bool alternativeGsdFile = false)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<string> GetGsdFilesForImport(string deviceType)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<string> GetIdByPropertyKeyPropertyValue(string propertyKey, string propertyValue)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Searches the cached type structures plus the family structure. An article group whose Id
        /// equals identifiable wins over articles, and articles match by Id first and then by Mlfb.
        /// An identifier that matches nothing is returned unchanged.
        /// </summary>
        public string GetIdText(string identifiable, CultureInfo cultureInfo, bool searchTechnicalValueTexts = false)
        {
            var structures = this.GetIpcTypeStructures(true);

            var articleGroups =
                structures.SelectMany(graph => graph.Nodes.OfType<ArticleGroup>()).ToList();

            var articles =
                structures.SelectMany(graph => graph.Nodes.OfType<ProductArticle>()).ToList();

            var matchingArticleGroupNode = articleGroups.FirstOrDefault(ag => ag.Id == identifiable);

            var matchingArticleNode = articles.FirstOrDefault(art => art.Id == identifiable);

            if (null == matchingArticleNode)
            {
                matchingArticleNode = articles.FirstOrDefault(art => art.Mlfb == identifiable);
            }

            if (null != matchingArticleGroupNode)
            {
                // Groups use their Name text and articles their Text text; no structure is passed
                // to GetLocaleText.
                return this._ipcService.GetLocaleText(null, matchingArticleGroupNode, TextTypes.Name);
            }

            if (null != matchingArticleNode)
            {
                return this._ipcService.GetLocaleText(null, matchingArticleNode, TextTypes.Text);
            }

            return identifiable;
        }

        public DataTable GetIdentData(IdentDataTypes dataType)
        {
            throw new NotImplementedException();
        }

        public string GetImage(string mlfb, out ValueWithUnit height, out ValueWithUnit width)
        {
            throw new NotImplementedException();
        }

        public string GetImagePath(string folder, string imageFileName)
        {
            throw new NotImplementedException();
        }

        public string GetMlfbByGsdId(DeviceType deviceType, string gsdId)
        {
            throw new NotImplementedException();
        }

        public string GetMlfbByGsdIdBlanked(DeviceType deviceType, string gsdId)
        {
            throw new NotImplementedException();
        }

        public string GetMlfbByGsdId(string deviceType, string gsdId)
        {
            throw new NotImplementedException();
        }

        public string GetMlfbByGsdIdBlanked(string deviceType, string gsdId)
        {
            throw new NotImplementedException();
        }

        public string GetMlfbByIpcDeviceType(string deviceTypeId)
        {
            // Null or empty ids throw; otherwise IpcHelper turns the type structure's current
            // option selection into an Mlfb.
            if (string.IsNullOrEmpty(deviceTypeId))
            {
                throw new Exception("deviceTypeId not set");
            }

            var typeGraph = _ipcService.GetIpcTypeStructure(deviceTypeId, _appSettings.IpcCapdFilePath) as IProductDefinitionGraph;

            return IpcHelper.GetCurrentIpcConfigurationAsMlfb(typeGraph);
        }

        public NetworkInterfaceProperties GetNetworkInterfaceProperties(string mlfb, NetworkInterface networkInterface, string deviceType)
        {
            throw new NotImplementedException();
        }

        public Dictionary<NetworkInterface, IEnumerable<Port>> GetNetworkInterfacesWithNetworkPorts(Article article)
        {
            // Both overloads return a new empty dictionary for every article, so no network
            // interfaces or ports are reported.
            return new Dictionary<NetworkInterface, IEnumerable<Port>>();
        }

        public Dictionary<NetworkInterface, IEnumerable<Port>> GetNetworkInterfacesWithNetworkPorts(string mlfb)
        {
            return new Dictionary<NetworkInterface, IEnumerable<Port>>();
        }

        public IEnumerable<IdentifiableKeyValuePair<string, string, ValueWithUnit>> GetPropertiesFromIdentifiables(IEnumerable<string> identifiables, IEnumerable<string> currentFilterProperties, bool includeTechnicalData = false)
        {
            throw new NotImplementedException();
        }

        public ValueWithUnit GetPropertyValueById(string id, string propertyKey, bool includeTechnicalData = false)
        {
            // Every id and key gets an empty String value, so callers never receive null here.
            return ValueWithUnit.Create("", Unit.String);
        }

        public Unit GetUnit(string propertyKey)
        {
            throw new NotImplementedException();
        }

        public string GetRuleDetailsText(string violationId, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public string GetRuleSolutionTexts(string violationId, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public List<string> GetSearchCatalogItemResult(string deviceTypeId, string text, CultureInfo culture)
        {
            // A root with Position "0" and no parent makes GetCatalog return the combined first
            // level. SearchInCatalog tests only children, so first-level items are never matched
            // themselves, only the items below them.
            var rootCatalogItem = new CatalogItem(deviceTypeId, "", null, null, null) { Position = "0" };

            var catalogs = this.GetCatalog(deviceTypeId, rootCatalogItem);

            return SearchInCatalog(text, catalogs);
        }

        /// <summary>
        /// For each option, the one selected OptionListValue is taken; SingleOrDefault throws
        /// InvalidOperationException if two values of the same option are selected. Each selected
        /// value's "Value" property follows a newline, so values A and B give newline, A, newline,
        /// B, and no selection gives an empty string.
        /// </summary>
        public string GetSelectedIpcOptions(string id)
        {
            var ipcDeviceType = this._ipcService.GetIpcTypeStructure(id, _appSettings.IpcCapdFilePath);

            var ipcOptions = this._ipcService.GetIpcOptions(ipcDeviceType);

            string text = string.Empty;

            foreach (var ipcOption in ipcOptions)
            {
                var selectedOption = ipcOption.Value.SingleOrDefault(o => o is OptionListValue && ((OptionListValue)o).Selected);

                if (selectedOption != null)
                {
                    text = text + Environment.NewLine + selectedOption.GetProperty("Value");
                }
            }

            return text;
        }

        public IEnumerable<SlotType> GetSlotAssignment(string articleMlfb)
        {
            throw new NotImplementedException();
        }

        public Dictionary<string, string> GetPossibleRacksForMlfbWithDeviceType(string mlfb, string deviceType = null)
        {
            throw new NotImplementedException();
        }

        public SlotInfo GetSlotInfo(int slotId)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<SlotType> GetSlotTypes(string mlfb, string deviceTypeId, string rackType = null)
        {
            throw new NotImplementedException();
        }

        public MigrationTargetInfo GetStandardTo25MmMigrationMappingForMlfb(string moduleMlfb)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<ProductStatus> GetProductStatus(IEnumerable<string> mlfbs)
        {
            throw new NotImplementedException();
        }

        public string GetTechnicalText(string id, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public string GetTechnicalValueText(string valueId)
        {
            throw new NotImplementedException();
        }

        public string GetText(string id, CultureInfo culture)
        {
            // Delegates to _textService; GetTextShort returns the same text, and GetTopic returns
            // null for every id.
            return this._textService.GetText(id, culture);
        }

        public string GetTextShort(string id, CultureInfo culture)
        {
            return this.GetText(id, culture);
        }

        public string GetTopic(string id, CultureInfo culture)
        {
            return null;
        }

        public string GetViolationTexts(string violationId, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public bool HasChildren(CatalogItem catalogItem, Func<CatalogItem, bool> predicate)
        {
            throw new NotImplementedException();
        }

        public bool HasChildren(string deviceTypeId, IEnumerable<CatalogItem> catalogItems, string catalogPosition)
        {
            // True only when an item with catalogPosition exists somewhere in the trees of
            // catalogItems and has at least one child; a missing position gives false.
            var item = GetCatalogItem(catalogPosition, catalogItems);

            return null != item && item.Children.Any();
        }

        public string GetGroupTextId(string id)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns false for every mlfb and device type, as IsMemberOfArticleGroup below does for
        /// every group.
        /// </summary>
        public bool HasRackInformation(string mlfb, string deviceType)
        {
            return false;
        }

        public bool HasChildren(string deviceTypeId, string catalogPosition)
        {
            throw new NotImplementedException();
        }

        public bool IdIsArticle(string id)
        {
            throw new NotImplementedException();
        }

        public bool IsMemberOfArticleGroup(string mlfb, string groupName)
        {
            return false;
        }

        public bool IsMemberOfDeviceType(string mlfb, string deviceTypeId)
        {
            throw new NotImplementedException();
        }

        public string GetCountryIsoCode(string countryName)
        {
            throw new NotImplementedException();
        }

        public CatalogItem TryFindCatalogItem(string childId, string preferedDeviceFamily, CatalogItem catalog)
        {
            throw new NotImplementedException();
        }

        public string GetCatalogPosition(string catalogItemId, string device)
        {
            throw new NotImplementedException();
        }

        #endregion

        /// <summary>
        /// Does nothing; the injected services are not disposed here.
        /// </summary>
        public void Dispose()
        {
        }

        #region IProductService Members For Wifi


        public double GetRecieverSensitivity(string iEeeStandard, string dataRate, long frequency, string channelWidth, string mlfb, int? guardInterval)
        {
            throw new NotImplementedException();
        }

        public IList<string> GetIeeeStandardList(string country)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<int> GetChannelList(string country, string ieeeStandard)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<string> GetChannelWidthList(string country, string ieeeStandard, int wlanChannel)
        {
            throw new NotImplementedException();
        }

        public int GetFrequencyOfChannel(string country, string iEeeStandard, int wlanChannel)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<string> GetCountryList()
        {
            throw new NotImplementedException();
        }

        public IEnumerable<string> GetDataRateList(string iEeeStandard, string channelWidth, int? guardInterval, string antennaAmount, string mlfb)
        {
            throw new NotImplementedException();
        }

        public int GetDbm(List<string> typeOfWlanDevice, string country, string ieeeStandard, int wlanChannel)
        {
            throw new NotImplementedException();
        }

        public double GetTransmitpowerSingle(string country, string iEeeStandard, int wlanChannel, string dataRate, string channelWidth, string mlfb, int? guardInterval)
        {
            throw new NotImplementedException();
        }



        #endregion
    }
}
