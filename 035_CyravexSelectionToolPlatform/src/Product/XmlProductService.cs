/*
 * Answers the selection tool's catalogue questions by passing them on to a product database
 * service, a group service, an XML service for device family files, and services for editions,
 * session-only products and migrations. Most answers pass straight through. List answers are
 * narrowed by the current edition: every filter mode is reduced to None or Use before the edition
 * helpers run, and WithoutSiplus also removes members of the SIPLUS group. Text lookups treat an
 * answer equal to the requested id as "no text", so they can fall back to shorter ids. Article
 * settings read from device family files are cached per family and type for the lifetime of the
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Services.Editions;
using Cyravex.Logging;
using Cyravex.PropertyGrid;
using Cyravex.SelectionTool.Platform.Data.DatabaseService;
using Cyravex.SelectionTool.Platform.Data.XmlService;
using Cyravex.Units;
using NetworkInterface = Cyravex.Business.SelectionTool.Model.Network.NetworkInterface;
using Port = Cyravex.Business.SelectionTool.Model.Network.Port;

namespace Cyravex.SelectionTool.Platform.Product
{
    /// <summary>
    /// The product catalogue over the XML product database: articles, groups, properties, texts,
    /// device families and types come from the database service, decision graphs and property
    /// grids from the device family files of the XML service. Lists are narrowed by the current
    /// edition where the filter mode asks for it.
    /// </summary>
    public partial class XmlProductService : IProductService
    {
        /// <summary>
        /// Article group whose members count as SIPLUS articles, both for the WithoutSiplus filter
        /// and for the reordering in GetArticlesForDeviceType.
        /// </summary>
        private const string SiplusGroup = "Siplus";
        /// <summary>
        /// Article type code that marks an accessory; such articles are left out when only articles
        /// that create a device are wanted.
        /// </summary>
        private const string AccessoryArticleType = "A";
        /// <summary>
        /// Source name handed to the standard to 25 mm migration service; with Modules25Mm it
        /// selects the mapping direction.
        /// </summary>
        private const string StandardModules = "Standard";
        private const string Modules25Mm = "25mm";

        private readonly ICsvResourceService _csvResourceService;
        private readonly IProductDatabaseService _databaseService;
        private readonly IDeviceMigrationService _deviceMigrationService;
        private readonly IEditionsService _editionsService;
        private readonly IGroupService _groupService;
        private readonly ILogger _logger;
        private readonly INonPersistentProductService _nonPersistentProductService;
        private readonly IStandardTo25MmMigrationService _standardTo25MmMigrationService;
        private readonly IXmlService _xmlService;
        /// <summary>
        /// Cache of article settings keyed "family|type"; entries are never removed, so callers of
        /// GetArticleProperties get the same dictionary and the same PropertyGridItem instances
        /// every time.
        /// </summary>
        private readonly Dictionary<string, Dictionary<PropertyGridItem, IEnumerable<Condition>>> _articleProperties = new Dictionary<string, Dictionary<PropertyGridItem, IEnumerable<Condition>>>();

        public XmlProductService(IProductDatabaseService databaseService, IGroupService groupService, IXmlService xmlService, IEditionsService editionsService,
            INonPersistentProductService nonPersistentProductService, ICsvResourceService csvResourceService, IDeviceMigrationService deviceMigrationService,
            IStandardTo25MmMigrationService standardTo25MmMigrationService, ILogger logger)
        {
            // The constructor only stores the services; nothing is read from the database or the
            // XML files until a method asks.
            _databaseService = databaseService;
            _groupService = groupService;
            _xmlService = xmlService;
            _editionsService = editionsService;
            _nonPersistentProductService = nonPersistentProductService;
            _csvResourceService = csvResourceService;
            _deviceMigrationService = deviceMigrationService;
            _standardTo25MmMigrationService = standardTo25MmMigrationService;
            _logger = logger;
        }

        #region Editions

        /// <summary>
        /// Modes whose names ask for every entry, hidden by the edition or not, leave the lists
        /// unfiltered; every other mode narrows them by the current edition as Use does.
        /// </summary>
        private static EditionsFilterMode ToEditionsFilter(EditionsFilterMode editionsFilterMode)
        {
            // Only the listed modes turn filtering off. Any other mode, including WithoutSiplus
            // and IncludeMembersOfDescendantAG, reaches the edition helpers as Use.
            switch (editionsFilterMode)
            {
                case EditionsFilterMode.None:
                case EditionsFilterMode.All:
                case EditionsFilterMode.AllEditions:
                case EditionsFilterMode.AllPublicEditions:
                case EditionsFilterMode.NoFilter:
                case EditionsFilterMode.NoEditionsFilter:
                case EditionsFilterMode.ShowAll:
                case EditionsFilterMode.Both:
                    return EditionsFilterMode.None;
                // Example: WithoutSiplus maps to Use, so FilterMlfbs first narrows by the edition
                // and then also removes the SIPLUS group members.
                default:
                    return EditionsFilterMode.Use;
            }
        }

        private IEnumerable<string> FilterMlfbs(IEnumerable<string> mlfbs, EditionsFilterMode editionsFilterMode)
        {
            // The original mode is still checked on the next line; only the edition helper gets
            // the reduced mode.
            var filtered = EditionsServiceHelper.ApplyEditionsFilterForMlfb(mlfbs, ToEditionsFilter(editionsFilterMode), _editionsService);

            // SIPLUS articles are the members of the "Siplus" article group.
            return editionsFilterMode == EditionsFilterMode.WithoutSiplus ? filtered.Where(mlfb => !IsMemberOfArticleGroup(mlfb, SiplusGroup)) : filtered;
        }

        private IEnumerable<DeviceType> FilterDeviceTypes(IEnumerable<DeviceType> deviceTypes, EditionsFilterMode editionsFilterMode)
        {
            return EditionsServiceHelper.ApplyEditionsFilterForDeviceType(deviceTypes, ToEditionsFilter(editionsFilterMode), _editionsService);
        }

        #endregion

        #region Articles and groups

        public bool CheckMlfbExists(string mlfb, EditionsFilterMode editionsFilterMode)
        {
            // Only ids the database knows as articles can pass. A session-only foreign or mall
            // product therefore yields false even if IsMemberOfArticleGroup would know it. An
            // empty or null order number returns false without querying.
            return !string.IsNullOrEmpty(mlfb) && FilterMlfbs(new[] { mlfb }.Where(_databaseService.IsIdArticle), editionsFilterMode).Any();
        }

        public IEnumerable<string> GetAllMlfb(EditionsFilterMode editionsFilterMode)
        {
            // Materialised here so that callers enumerating twice do not repeat the edition
            // filter.
            return FilterMlfbs(_databaseService.GetAllMlfbs(), editionsFilterMode).ToList();
        }

        /// <summary>
        /// Members of all the given groups; with IncludeMembersOfDescendantAG the members of the
        /// groups that are themselves members of a given group count too. An empty device type
        /// leaves the device type unrestricted.
        /// </summary>
        public IEnumerable<string> GetArticleGroupMembers(string deviceType, EditionsFilterMode editionsFilterMode, params string[] groupNames)
        {
            // No group names means no members, rather than every article.
            if (groupNames == null || !groupNames.Any())
            {
                return Enumerable.Empty<string>();
            }

            // Member lists are intersected: for groups A {x, y, z} and B {y, z, w} only y and z
            // remain. With a single group, Aggregate returns its list untouched.
            // IncludeMembersOfDescendantAG switches on descendant expansion, and FilterMlfbs then
            // treats it as Use.
            IEnumerable<string> members = groupNames.Select(groupName => GetGroupMembers(groupName, editionsFilterMode == EditionsFilterMode.IncludeMembersOfDescendantAG))
                                                    .Aggregate((result, next) => result.Intersect(next).ToList());

            if (!string.IsNullOrEmpty(deviceType))
            {
                // The device type check runs per remaining order number before the edition filter.
                members = members.Where(mlfb => _databaseService.IsMemberOfDeviceType(mlfb, deviceType));
            }

            // Narrowing by edition comes last, after both the group and the device type criteria.
            return FilterMlfbs(members, editionsFilterMode).ToList();
        }

        private IEnumerable<string> GetGroupMembers(string groupName, bool includeDescendantGroups)
        {
            // Listed once so the descendant check below does not query the group service for the
            // top group again.
            var members = _groupService.GetGroupMembers(groupName).ToList();
            if (!includeDescendantGroups)
            {
                return members;
            }

            // A member that is itself a group name is a descendant article group.
            return members.Concat(members.Where(member => _groupService.GetGroupMembers(member).Any()).SelectMany(member => GetGroupMembers(member, true))).Distinct().ToList();
        }

        public IEnumerable<string> GetArticleGroupNames(string mlfb)
        {
            return _groupService.GetGroupNames(mlfb);
        }

        /// <summary>
        /// The articles of the device type in the article group whose properties have the given
        /// values; an empty device type or group leaves that criterion out.
        /// </summary>
        public IEnumerable<string> GetArticlesByProperties(string deviceType, string articleGroup, EditionsFilterMode editionsFilterMode, Dictionary<string, string> properties = null)
        {
            // A string criterion matches when any value of the property, turned into a string,
            // equals the given text. A null dictionary means no criteria, so every article of the
            // device type and group passes.
            return GetArticlesByProperties(deviceType, articleGroup, editionsFilterMode,
                (properties ?? new Dictionary<string, string>()).ToDictionary(pair => pair.Key, pair => (Func<ValueWithUnit, bool>)(value => value.AsString() == pair.Value)));
        }

        public IEnumerable<string> GetArticlesByProperties(string deviceType, string articleGroup, EditionsFilterMode editionsFilterMode, Dictionary<string, ValueWithUnit> properties)
        {
            // Here the value objects themselves are compared with ==, so the match follows
            // ValueWithUnit's operator and not the string form.
            return GetArticlesByProperties(deviceType, articleGroup, editionsFilterMode,
                (properties ?? new Dictionary<string, ValueWithUnit>()).ToDictionary(pair => pair.Key, pair => (Func<ValueWithUnit, bool>)(value => value == pair.Value)));
        }

        private IEnumerable<string> GetArticlesByProperties(string deviceType, string articleGroup, EditionsFilterMode editionsFilterMode, Dictionary<string, Func<ValueWithUnit, bool>> matches)
        {
            // Without a device type, the search starts from every order number in the database.
            var articles = string.IsNullOrEmpty(deviceType) ? _databaseService.GetAllMlfbs() : _databaseService.GetArticlesForDeviceType(deviceType);
            if (!string.IsNullOrEmpty(articleGroup))
            {
                articles = articles.Where(mlfb => _databaseService.IsMemberOfGroup(mlfb, articleGroup));
            }

            // An article must have, for every key, at least one value satisfying that key's
            // predicate. An empty criteria dictionary makes All true for every article. Property
            // values are fetched per article and key, so the cost grows with both.
            articles = articles.Where(mlfb => matches.All(match => _databaseService.GetPropertiesValue(mlfb, match.Key).Any(match.Value)));
            return FilterMlfbs(articles, editionsFilterMode).ToList();
        }

        /// <summary>
        /// Accessories never create a device, so onlyArticlesForDeviceCreation leaves them out;
        /// reorderSiplus puts the SIPLUS articles after the others.
        /// </summary>
        public IEnumerable<string> GetArticlesForDeviceType(string deviceTypeId, bool onlyArticlesForDeviceCreation, EditionsFilterMode editionsFilterMode, bool reorderSiplus = false)
        {
            // The edition filter runs before the accessory check, so accessories hidden by the
            // edition never reach the article type lookup.
            var articles = FilterMlfbs(_databaseService.GetArticlesForDeviceType(deviceTypeId), editionsFilterMode);
            if (onlyArticlesForDeviceCreation)
            {
                articles = articles.Where(mlfb => _databaseService.GetArticleType(mlfb) != AccessoryArticleType);
            }

            var result = articles.ToList();
            // OrderBy on the boolean puts false before true and keeps the input order within each
            // part: [S1, a, S2, b] with S1 and S2 in the SIPLUS group becomes [a, b, S1, S2].
            return reorderSiplus ? result.OrderBy(mlfb => IsMemberOfArticleGroup(mlfb, SiplusGroup)).ToList() : result;
        }

        public string GetArticleType(string mlfb)
        {
            return _databaseService.GetArticleType(mlfb);
        }

        public bool IdIsArticle(string id)
        {
            // An empty id is rejected before the database is asked.
            return !string.IsNullOrEmpty(id) && _databaseService.IsIdArticle(id);
        }

        /// <summary>
        /// Articles of the database answer from its groups; any other order number from the groups
        /// kept for the session (foreign and mall products).
        /// </summary>
        public bool IsMemberOfArticleGroup(string mlfb, string groupName)
        {
            // A hit in the database groups wins at once, for any id.
            if (_databaseService.IsMemberOfGroup(mlfb, groupName))
            {
                return true;
            }

            // The session groups are consulted only for non-empty ids the database does not hold
            // as articles, so a database article never gains membership from session data.
            return !string.IsNullOrEmpty(mlfb) && !string.IsNullOrEmpty(groupName) && !_databaseService.IsIdArticle(mlfb) &&
                   _nonPersistentProductService.IsMemberOfArticleGoup(mlfb, groupName);
        }

        public bool IsMemberOfDeviceType(string mlfb, string deviceTypeId)
        {
            return _databaseService.IsMemberOfDeviceType(mlfb, deviceTypeId);
        }

        public IEnumerable<ProductStatus> GetProductStatus(IEnumerable<string> mlfbs)
        {
            // An order number without a substitute entry has no known status.
            return mlfbs.Select(mlfb =>
            {
                // One substitute lookup per order number. The result keeps the input order and
                // length, with "unknown" for numbers without an entry.
                var substitute = _databaseService.GetSubstituteById(mlfb);
                return substitute == null ? new ProductStatus(mlfb, null, "unknown") : new ProductStatus(mlfb, substitute.Item1, substitute.Item2);
            }).ToList();
        }

        /// <summary>
        /// Substitute entries may stand for many order numbers, the wild card matching any one
        /// character; null when none matches.
        /// </summary>
        public ProductStatus GetProductStatusMlfbExistsInSubstituteWildCards(string mlfb, char wildCard)
        {
            // The first entry of the same length whose every position is the wild card or the same
            // character wins. Example with wild card '*': pattern "AB*D" matches "ABCD" and "ABXD"
            // but not "ABC" or "ABCDE".
            var substitute = _databaseService.GetSubstitutesByWildCard(wildCard).FirstOrDefault(entry =>
                entry.Item1.Length == mlfb.Length && entry.Item1.Zip(mlfb, (pattern, character) => pattern == wildCard || pattern == character).All(matches => matches));
            // Unlike GetProductStatus, the second and third items of the entry are handed on,
            // since the first one holds the pattern.
            return substitute == null ? null : new ProductStatus(mlfb, substitute.Item2, substitute.Item3);
        }

        #endregion

        #region Properties

        public IEnumerable<Tuple<string, string, string>> GetArticleImageCustomizeProperties(string mlfb)
        {
            return _databaseService.GetXamlProperties(mlfb);
        }

        /// <summary>
        /// The image properties of the article; the graphic type and device type do not narrow
        /// them, as the database keeps one set per article.
        /// </summary>
        public Dictionary<string, string> GetArticleImageProperties(string mlfb, string grahpicType, string deviceType = null)
        {
            return _databaseService.GetArticleImageProperties(mlfb);
        }

        public IEnumerable<ArticlePinAssignment> GetArticlePinAssignment(string articleMlfb)
        {
            return _databaseService.GetPinAssignments(articleMlfb);
        }

        public Dictionary<string, ValueWithUnit> GetArticlePmdDatas(string mlfb)
        {
            return _databaseService.GetPmdDatas(mlfb);
        }

        public ValueWithUnit GetArticlePropertyValue(string id, string propertyKey)
        {
            return _databaseService.GetFirstOrDefaultPropertiesValue(id, propertyKey);
        }

        public IEnumerable<ValueWithUnit> GetArticlePropertyValues(string mlfb, string propertyKey)
        {
            return _databaseService.GetPropertiesValue(mlfb, propertyKey);
        }

        public IEnumerable<string> GetIdByPropertyKeyPropertyValue(string propertyKey, string propertyValue)
        {
            return _databaseService.GetIdByPropertyKeyPropertyValue(propertyKey, propertyValue);
        }

        /// <summary>
        /// With filter properties, only identifiables holding all of them are returned, each with
        /// just those properties; without, every identifiable with all its properties.
        /// </summary>
        public IEnumerable<IdentifiableKeyValuePair<string, string, ValueWithUnit>> GetPropertiesFromIdentifiables(IEnumerable<string> identifiables, IEnumerable<string> currentFilterProperties, bool includeTechnicalData = false)
        {
            // A null filter counts as no filter, so every property of every identifiable is
            // returned.
            var filterProperties = (currentFilterProperties ?? Enumerable.Empty<string>()).ToList();
            var result = new List<IdentifiableKeyValuePair<string, string, ValueWithUnit>>();
            foreach (var identifiable in identifiables)
            {
                // Materialised so the all-keys check and the narrowing below read the same list.
                var properties = _databaseService.GetPropertiesById(identifiable, includeTechnicalData).ToList();
                if (filterProperties.Any())
                {
                    // Example: with filter {Voltage, Width}, an identifiable that has only Voltage
                    // is skipped entirely, not returned with a partial set.
                    if (!filterProperties.All(key => properties.Any(property => property.Item1 == key)))
                    {
                        continue;
                    }

                    // Every entry with a filter key is kept, so a key holding several values gives
                    // several result pairs.
                    properties = properties.Where(property => filterProperties.Contains(property.Item1)).ToList();
                }

                // Result pairs follow the order of the identifiables, then the order in which the
                // database lists their properties.
                result.AddRange(properties.Select(property => new IdentifiableKeyValuePair<string, string, ValueWithUnit>(identifiable, property.Item1, property.Item2)));
            }

            return result;
        }

        public ValueWithUnit GetPropertyValueById(string id, string propertyKey, bool includeTechnicalData = false)
        {
            return _databaseService.GetFirstOrDefaultPropertiesValue(id, propertyKey, includeTechnicalData);
        }

        public IEnumerable<Tuple<string, ValueWithUnit>> GetTechnicalDatas(string id)
        {
            return _databaseService.GetTechnicalDatas(id);
        }

        public Unit GetUnit(string propertyKey)
        {
            return _databaseService.GetUnit(propertyKey);
        }

        public string GetColorCodeLabel(string colorLabelType)
        {
            return _databaseService.GetColorCodeLabel(colorLabelType);
        }

        public string GetGroupTextId(string id)
        {
            return _databaseService.GetGroupTextId(id);
        }

        public string GetImage(string mlfb, out ValueWithUnit height, out ValueWithUnit width)
        {
            return _databaseService.GetImage(mlfb, out height, out width);
        }

        /// <summary>
        /// The full path of an image of the data folder, replaced by the edition's graphic where
        /// the current edition has one.
        /// </summary>
        public string GetImagePath(string folder, string imageFileName)
        {
            // A null folder becomes empty, which Path.Combine skips, so the file then sits
            // directly under the application base directory. Path.Combine also returns a later
            // rooted part as it is.
            return System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, folder ?? string.Empty, _editionsService.GetReplacedGraphicPath(imageFileName));
        }

        #endregion

        #region Texts

        public string GetArticleText(string mlfb, CultureInfo cultureInfo, string deviceType = null)
        {
            // The database service answers with the order number itself when it has no text for
            // it; the next check relies on that.
            var text = _databaseService.GetText(mlfb, ArticleProperties.Keys.ArticleText, cultureInfo);
            // A real text, or any database article (even without a text), returns here. Only
            // non-database ids without a text go on to the session texts.
            if (text != mlfb || _databaseService.IsIdArticle(mlfb))
            {
                return text;
            }

            // Foreign and mall products keep their text for the session only.
            var sessionText = _nonPersistentProductService.GetArticleText(mlfb);
            // An empty session text falls back to the database answer, which is the order number.
            return string.IsNullOrEmpty(sessionText) ? text : sessionText;
        }

        /// <summary>
        /// The description text "id.Description" (or "id.&lt;preferred type&gt;"); the id itself when
        /// there is none.
        /// </summary>
        public string GetDescription(string id, CultureInfo culture, string preferredDescriptionType = null)
        {
            // Example: GetDescription("X", c, "Long") looks up "X.Long". Without a preferred type
            // it looks up "X.Description". If that text is missing, it returns "X".
            return GetTextOrNull(id + "." + (preferredDescriptionType ?? "Description"), culture) ?? id;
        }

        public string GetDeviceTypeText(string deviceType, CultureInfo culture)
        {
            return _databaseService.GetTextDirectly(deviceType, culture);
        }

        public string GetIdText(string identifiable, CultureInfo cultureInfo, bool searchTechnicalValueTexts = false)
        {
            var text = _databaseService.GetTextDirectly(identifiable, cultureInfo);
            // The technical value texts are searched only on request, and only when the normal
            // lookup echoed the id back.
            return searchTechnicalValueTexts && text == identifiable ? _databaseService.GetTechnicalValueText(identifiable) : text;
        }

        public string GetRuleDetailsText(string violationId, CultureInfo culture)
        {
            // Unlike GetDescription, a missing details text gives null, not the id.
            return GetTextOrNull(violationId + ".Details", culture);
        }

        public string GetRuleSolutionTexts(string violationId, CultureInfo culture)
        {
            return GetTextOrNull(violationId + ".Solution", culture);
        }

        public string GetTechnicalText(string id, CultureInfo culture)
        {
            return _databaseService.GetTechnicalText(id, culture);
        }

        public string GetTechnicalValueText(string valueId)
        {
            return _databaseService.GetTechnicalValueText(valueId);
        }

        public string GetText(string id, CultureInfo culture)
        {
            return _databaseService.GetTextDirectly(id, culture);
        }

        private string GetTextOrNull(string textId, CultureInfo culture)
        {
            var text = _databaseService.GetTextDirectly(textId, culture);
            // Turns the database's echo of the requested id into null, so callers can chain
            // fallbacks with ??.
            return text == textId ? null : text;
        }

        /// <summary>
        /// The short text "id.Short", else the text of the id.
        /// </summary>
        public string GetTextShort(string id, CultureInfo culture)
        {
            // Example: if "M1.Short" has no text, GetText("M1") decides, which may itself return
            // "M1".
            return GetTextOrNull(id + ".Short", culture) ?? GetText(id, culture);
        }

        /// <summary>
        /// The topic text "id.Topic", else the text of the id.
        /// </summary>
        public string GetTopic(string id, CultureInfo culture)
        {
            return GetTextOrNull(id + ".Topic", culture) ?? GetText(id, culture);
        }

        public string GetViolationTexts(string violationId, CultureInfo culture)
        {
            return GetTextOrNull(violationId + ".Violation", culture);
        }

        #endregion

        #region Device families and types

        public List<DeviceFamily> GetAllDeviceFamilies()
        {
            // Unfiltered; GetDeviceFamilies below applies the edition.
            return _databaseService.GetDeviceFamilies();
        }

        public IEnumerable<DeviceType> GetAllDeviceTypes(EditionsFilterMode editionsMode)
        {
            // The same mode narrows the families and then the types within each remaining family,
            // so a type whose family is hidden never appears.
            return GetDeviceFamilies(editionsMode).SelectMany(family => GetDeviceTypes(family, editionsMode)).ToList();
        }

        public List<DeviceFamily> GetDeviceFamilies(EditionsFilterMode editionsFilterMode)
        {
            return EditionsServiceHelper.ApplyEditionsFilterForDeviceFamily(_databaseService.GetDeviceFamilies(), ToEditionsFilter(editionsFilterMode), _editionsService).ToList();
        }

        /// <summary>
        /// An unknown device type throws: its devices cannot be shown.
        /// </summary>
        public DeviceFamily GetDeviceFamily(string deviceTypeId)
        {
            var deviceFamily = _databaseService.GetDeviceFamily(deviceTypeId);
            if (deviceFamily == null)
            {
                // Callers that would rather get null use GetParentDeviceFamily, which performs the
                // same lookup without throwing.
                throw new XmlProductServiceException(string.Format("device type '{0}' has no device family.", deviceTypeId));
            }

            return deviceFamily;
        }

        public DeviceFamily GetParentDeviceFamily(string deviceTypeId)
        {
            return _databaseService.GetDeviceFamily(deviceTypeId);
        }

        public IEnumerable<DeviceType> GetDeviceTypes(DeviceFamily deviceFamily, EditionsFilterMode editionsFilterMode)
        {
            return FilterDeviceTypes(_databaseService.GetDeviceTypes(deviceFamily, true), editionsFilterMode).ToList();
        }

        public IEnumerable<DeviceType> GetDeviceTypesForArticle(string mlfb, EditionsFilterMode editionsFilterMode)
        {
            return FilterDeviceTypes(_databaseService.GetDeviceTypesForArticle(mlfb), editionsFilterMode).ToList();
        }

        public IEnumerable<string> GetDeviceTypesIdForArticle(string mlfb, EditionsFilterMode editionsFilterMode)
        {
            // Names of the device types that survive the edition filter, not all device types of
            // the article.
            return GetDeviceTypesForArticle(mlfb, editionsFilterMode).Select(deviceType => deviceType.Name).ToList();
        }

        public int GetDeviceTypeSort(string deviceTypeId, string familyName)
        {
            return _databaseService.GetDeviceTypeSort(deviceTypeId, familyName);
        }

        /// <summary>
        /// One row per feature the device type files compare, one column per device type telling
        /// whether it has the feature.
        /// </summary>
        public DataTable GetDevicesFeaturesCompareDataTable(IEnumerable<string> deviceTypeIds)
        {
            var table = new DataTable();
            // Column "Feature" comes first; each device type id becomes a boolean column, so an id
            // given twice makes Columns.Add throw a DuplicateNameException.
            table.Columns.Add("Feature", typeof(string));
            var features = new Dictionary<string, IList<string>>();
            foreach (var deviceTypeId in deviceTypeIds)
            {
                table.Columns.Add(deviceTypeId, typeof(bool));
                // Family lookup is done through GetDeviceFamily, so an unknown device type throws
                // before any row is built.
                features[deviceTypeId] = _xmlService.GetDeviceFeatures(GetDeviceFamily(deviceTypeId).Name, deviceTypeId).ToList();
            }

            // Each feature named by any device type gets one row. Example: T1 {A, B} and T2 {B}
            // give row A with T1 true and T2 false, and row B with both true.
            foreach (var feature in features.Values.SelectMany(list => list).Distinct())
            {
                var row = table.NewRow();
                row["Feature"] = feature;
                foreach (var pair in features)
                {
                    row[pair.Key] = pair.Value.Contains(feature);
                }

                table.Rows.Add(row);
            }

            return table;
        }

        #endregion

        #region Device family files

        public IDecisionGraph CreateDecisionGraph(DeviceFamily deviceFamily)
        {
            return _xmlService.GetDecisionGraph(deviceFamily);
        }

        public IDecisionGraph CreateDecisionGraph(CatalogItem deviceFamilyLayer)
        {
            return _xmlService.GetDecisionGraph(deviceFamilyLayer);
        }

        public IDecisionGraph GetDecisionGraphByDeviceType(string deviceType)
        {
            var deviceFamily = GetDeviceFamily(deviceType);
            return _xmlService.GetExtendDecisionGraphForDeviceType(deviceFamily, new DeviceType(deviceType, deviceFamily));
        }

        /// <summary>
        /// The article settings of a device type are read once and then shared: the property
        /// filters find a setting again by the item they were given before, and a value entered in
        /// it stays.
        /// </summary>
        public Dictionary<PropertyGridItem, IEnumerable<Condition>> GetArticleProperties(DeviceFamily deviceFamily, DeviceType deviceType)
        {
            // Family and type names are joined with "|" into one key, so the same type under
            // another family gets its own entry.
            var key = deviceFamily.Name + "|" + deviceType.Name;
            if (!_articleProperties.TryGetValue(key, out var articleProperties))
            {
                // Read from the device family file only on the first request for this key; later
                // calls return the cached dictionary, including any values entered since.
                articleProperties = _xmlService.GetArticleProperties(deviceFamily, deviceType);
                _articleProperties[key] = articleProperties;
            }

            return articleProperties;
        }

        public IEnumerable<string> GetCompareProperties(string deviceFamily)
        {
            return _xmlService.GetCompareProperties(deviceFamily);
        }

        public string GetCountryIsoCode(string countryName)
        {
            return _xmlService.GetCountryIsoCode(countryName);
        }

        public IList<PropertyGridItem> GetDeviceProperties(DeviceFamily deviceFamily, DeviceType deviceType)
        {
            return _xmlService.GetDeviceProperties(deviceFamily, deviceType);
        }

        public List<PropertyGridItem> GetHwConfigInformations(DeviceType deviceType)
        {
            return _xmlService.GetHwConfigInformations(deviceType);
        }

        public IEnumerable<PropertyGridItem> GetLimits(DeviceFamily deviceFamily, DeviceType deviceType)
        {
            return _xmlService.GetLimits(deviceFamily, deviceType);
        }

        public IEnumerable<Cyravex.Business.ValueObjects.TechnicalStructureObject> GetTechnicalStructure(string productGroupId)
        {
            return _xmlService.GetTechnicalStructure(productGroupId);
        }

        /// <summary>
        /// The relations of the device type's family file for the context: a relation whose MLFB
        /// positions (property key, 1-based) all hold the given characters names a combination
        /// that is not allowed, and its text id is handed out. A given position and value check
        /// only the relations that hold them.
        /// </summary>
        public bool CheckMlfbByRelations(string mlfb, string deviceType, string context, out string textId, int? mlfbPosition = null, string mlfbValue = null)
        {
            textId = null;
            // GetDeviceFamily throws for an unknown device type, so such a check fails with an
            // exception instead of returning a result.
            var relations = XmlRelationService.GetRelations(context, deviceType, GetDeviceFamily(deviceType).Name);
            foreach (var relation in relations)
            {
                // Relation keys are read as invariant integers, so a non-numeric key makes
                // Convert.ToInt32 throw a FormatException. Values are cast to string.
                var positions = relation.Item1.Select(pair => new { Position = Convert.ToInt32(pair.Key, CultureInfo.InvariantCulture), Value = (string)pair.Value }).ToList();
                // With a position given, only relations that constrain it are checked, and with a
                // value also only those expecting that value. Example: position 3 with value "A"
                // skips a relation that constrains only position 5.
                if (mlfbPosition.HasValue && !positions.Any(position => position.Position == mlfbPosition.Value && (mlfbValue == null || position.Value == mlfbValue)))
                {
                    continue;
                }

                // Example: relation {3: "A", 5: "BC"} against "12A4BC7": index 2 holds "A" and
                // indices 4 and 5 hold "BC", so the combination is not allowed. A position past
                // the end of the order number fails the match.
                if (positions.All(position => position.Position <= mlfb.Length && mlfb.Substring(position.Position - 1, position.Value.Length) == position.Value))
                {
                    textId = relation.TextId;
                    // The first forbidden relation ends the search; true means no relation
                    // matched, and textId stays null in that case.
                    return false;
                }
            }

            return true;
        }

        #endregion

        #region Migration

        public MigrationTargetInfo GetDeviceMigrationMappingForMlfb(string sourceDeviceFamily, string targetDeviceFamily, string articleMlfb)
        {
            // The family names and the order number are handed on unchanged.
            return _deviceMigrationService.GetMappingForMlfb(sourceDeviceFamily, targetDeviceFamily, articleMlfb);
        }

        /// <summary>
        /// The standard to 25 mm file maps from "Standard" to "25mm" modules.
        /// </summary>
        public MigrationTargetInfo GetStandardTo25MmMigrationMappingForMlfb(string moduleMlfb)
        {
            // Uses the same mapping shape as the device migration, with the module kinds in place
            // of device families.
            return _standardTo25MmMigrationService.GetMappingForMlfb(StandardModules, Modules25Mm, moduleMlfb);
        }

        #endregion

        #region Network

        public Cyravex.Business.SelectionTool.Model.Network.NetworkInterfaceProperties GetNetworkInterfaceProperties(string mlfb, NetworkInterface networkInterface, string deviceType)
        {
            // Only the interface name reaches the database; the device type and the other
            // interface data do not narrow the result.
            return _databaseService.GetNetworkInterfaceProperties(mlfb, networkInterface.Name);
        }

        /// <summary>
        /// The interfaces of the article with their ports, as graph objects not yet in a graph.
        /// </summary>
        public Dictionary<NetworkInterface, IEnumerable<Port>> GetNetworkInterfacesWithNetworkPorts(string mlfb)
        {
            var result = new Dictionary<NetworkInterface, IEnumerable<Port>>();
            foreach (var databaseInterface in _databaseService.GetNetworkInterfacesWithNetworkPorts(mlfb))
            {
                // New interface objects are created per call, so two calls give different
                // instances for the same article.
                var networkInterface = SolutionFactory.CreateNetworkInterface(databaseInterface.Name, databaseInterface.NetworkType, databaseInterface.Sort, databaseInterface.IsVirtual);
                // Each port is created with the interface it belongs to and materialised, so the
                // dictionary holds fixed port lists.
                result.Add(networkInterface, databaseInterface.Ports.Select(port => SolutionFactory.CreatePort(port.Name, networkInterface, port.PlugTypeGroup, port.Sort)).ToList());
            }

            return result;
        }

        #endregion

        #region GSD and IPC

        public string GetGsdFile(string deviceType, bool alternativeGsdFile = false)
        {
            // Both variants read a property of the device type id itself, not of an article.
            return GetPropertyValueById(deviceType, alternativeGsdFile ? "AlternativeGsdFile" : "GsdFile").AsString();
        }

        public IEnumerable<string> GetGsdFilesForImport(string deviceType)
        {
            // Every value of the property is returned, as strings, in database order.
            return _databaseService.GetPropertiesValue(deviceType, "GsdFileForImport").Select(value => value.AsString()).ToList();
        }

        public string GetMlfbByGsdId(string deviceType, string gsdId)
        {
            // The first order number of the device type whose "GsdId" equals the id, or null when
            // none does.
            return _databaseService.GetIdByPropertyKeyPropertyValueForDeviceType(deviceType, "GsdId", gsdId).FirstOrDefault();
        }

        /// <summary>
        /// As GetMlfbByGsdId, with blanks, slashes and commas ignored in the comparison.
        /// </summary>
        public string GetMlfbByGsdIdBlanked(string deviceType, string gsdId)
        {
            // The extra true argument asks the database service for the blank-tolerant comparison
            // named in the summary.
            return _databaseService.GetIdByPropertyKeyPropertyValueForDeviceType(deviceType, "GsdId", gsdId, true).FirstOrDefault();
        }

        #endregion

        /// <summary>
        /// Nothing is released here; the injected services are not disposed by this class, and the
        /// article settings cache simply goes with the instance.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
