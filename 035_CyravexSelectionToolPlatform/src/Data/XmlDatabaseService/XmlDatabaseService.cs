/*
 * Answers product, catalog, device-type, text, graphic, network and slot questions from in-memory
 * caches built from XML resources. It keeps two cache groups. The general group is created for the
 * culture current at construction and its main caches are loaded at once. The text group is
 * replaced on every CultureChanging event, so text lookups follow the new culture while property,
 * catalog and device data stay as first loaded. Catalog entries form a tree through dotted
 * position strings, and property values travel as ValueWithUnit with units taken from the unit
 * caches. Many results are lazy LINQ queries, so cache reads, unit parsing and conversions run
 * only when the caller enumerates them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects;
using Cyravex.Base.Services.Resources;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using static Cyravex.Business.SelectionTool.Model.ValueObjects.BusinessMetaData;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Services.Editions;
using Cyravex.Collections.Generic;
using Cyravex.Logging;
using Cyravex.SelectionTool.Platform.Data.DatabaseService;
using Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.CacheGroups;
using Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Caches;
using Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.ValueObjects;
using Cyravex.Units;
using NetworkInterface = Cyravex.Business.SelectionTool.Model.ValueObjects.BusinessMetaData.NetworkInterface;
using Port = Cyravex.Business.SelectionTool.Model.ValueObjects.BusinessMetaData.Port;

namespace Cyravex.SelectionTool.Platform.Data.XmlDatabaseService
{
 /// <summary>
 /// Serves three service interfaces from one pair of cache groups. Most lookups first check that a
 /// key exists and answer a miss with null, an empty collection or the id itself. Invalid arguments
 /// throw XmlDatabaseServiceException or ArgumentNullException, depending on the method.
 /// </summary>
 public class XmlDatabaseService : IProductDatabaseService, IApplicationDatabaseService, IGroupService
 {
  private readonly IEditionsService _editionsService;
  /// <summary>
  /// Readonly because it is built once with the culture current at construction and is never
  /// rebuilt when the culture changes.
  /// </summary>
  private readonly GeneralCacheGroup _generalCacheGroup;
  /// <summary>
  /// Only the public constructor sets this, so every use goes through the null-conditional
  /// operator.
  /// </summary>
  private readonly ILogger _logger;
  private readonly IXmlResourceService _xmlResourceService;
  /// <summary>
  /// Not readonly because OnCultureChanging swaps in a new group built for the new culture, and
  /// text lookups read whichever group is current.
  /// </summary>
  private TextCacheGroup _textCacheGroup;

  /// <summary>
  /// Chains to the internal constructor so both cache groups exist before the logger and editions
  /// service are stored and the general caches are loaded.
  /// </summary>
  public XmlDatabaseService(ILocaleAppComponent localeAppComponent, IXmlResourceService xmlResourceService, ILogger logger, IEditionsService editionsService) : this(new GeneralCacheGroup(localeAppComponent.CurrentCulture, xmlResourceService), new TextCacheGroup(localeAppComponent.CurrentCulture, xmlResourceService), xmlResourceService)
  {
   _logger = logger;
   _editionsService = editionsService;

   // These caches are loaded eagerly here. Technical values go through LoadAsync and the call is
   // not awaited in this constructor.
   _generalCacheGroup.ApplicationProperties.Load();
   _generalCacheGroup.DeviceFamiliesCache.Load();
   _generalCacheGroup.PropertiesCacheByPropertyKey.Load();
   _generalCacheGroup.CatalogCache.Load();
   _generalCacheGroup.TechnicalValuesCache.LoadAsync();

   // Subscribes only the text group to culture changes, so the culture the general group was built
   // with stays fixed.
   localeAppComponent.CultureChanging += OnCultureChanging;
  }

  /// <summary>
  /// Builds the service around caches supplied by the caller. It does not load any cache, set the
  /// logger or set the editions service, so HasChilds and the logging paths depend on what the
  /// public constructor adds.
  /// </summary>
  internal XmlDatabaseService(GeneralCacheGroup generalCacheGroup, TextCacheGroup textCacheGroup, IXmlResourceService xmlResourceService)
  {
   _xmlResourceService = xmlResourceService;
   _generalCacheGroup = generalCacheGroup;
   _textCacheGroup = textCacheGroup;
  }

  /// <summary>
  /// Builds a CatalogItem whose label comes from TextsCache through GetTextDirectly, falling back
  /// to the raw id. Its article type is the mapped catalog type, or null when the id is not an
  /// article. The Catalogs record supplies the position and source device.
  /// </summary>
  private CatalogItem CreateCatalogItem(Catalogs catalogItem, CultureInfo currentCulture, CatalogItem parentCatalogItem)
  {
   if (string.IsNullOrEmpty(catalogItem.CatalogItemID))
   {
    throw new XmlDatabaseServiceException("The specified id is null or empty.");
   }

   string text = GetTextDirectly(catalogItem.CatalogItemID, currentCulture);
   string articleTypeForCatalogItem = GetArticleTypeForCatalogItem(catalogItem.CatalogItemID);

   return new CatalogItem(catalogItem.CatalogItemID, text, articleTypeForCatalogItem, catalogItem.CatalogItemType, parentCatalogItem)
   {
    Position = catalogItem.CatalogPosition,
    Source = catalogItem.Device
   };
  }

  /// <summary>
  /// Returns the technical value in the unit registered for its PmdKey. The raw value is first
  /// created in its own TargetUnit and then converted with AsUnit into the cached unit.
  /// </summary>
  private ValueWithUnit CreateValueWithUnit(Schemas.TechnicalValuesTechnicalValue technicalValue)
  {
   string text = technicalValue.TargetUnit;

   // When the target unit is "String" or the value is "Bool", the cache is skipped and the
   // TargetUnit is used as the final unit. Otherwise a PmdKey missing from
   // TechnicalValueUnitsCache throws instead of returning a unitless value.
   if (technicalValue.TargetUnit != "String" && technicalValue.Value != "Bool" && !_generalCacheGroup.TechnicalValueUnitsCache.Cache.TryGetValue(technicalValue.PmdKey, out text))
   {
    throw new XmlDatabaseServiceException(string.Format("Unit for PropertyKey {0} could not be found.", technicalValue.PmdKey));
   }

   var unit = Unit.ParseName(text);

   return ValueWithUnit.Create(technicalValue.Value, Unit.ParseName(technicalValue.TargetUnit)).AsUnit(unit);
  }

  /// <summary>
  /// Returns the live key collection of the articles cache, so every known article id is listed
  /// once.
  /// </summary>
  public IEnumerable<string> GetAllMlfbs()
  {
   return _generalCacheGroup.ArticlesCache.Cache.Keys;
  }

  /// <summary>
  /// Returns nothing for an empty id or key. Otherwise it lazily yields every PropertyValue whose
  /// ID and PropertyKey both match, so several values per pair are possible.
  /// </summary>
  public IEnumerable<string> GetApplicationPropertyValue(string id, string propertyKey)
  {
   if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(propertyKey))
   {
    return Enumerable.Empty<string>();
   }

   return _generalCacheGroup.ApplicationProperties.Cache.ApplicationProperty.Where((Schemas.ApplicationPropertiesApplicationProperty appprop) => appprop.PropertyKey == propertyKey && appprop.ID == id).Select((Schemas.ApplicationPropertiesApplicationProperty item) => item.PropertyValue);
  }

  /// <summary>
  /// Looks the id up in TextsProgramCache for the current text group. The culture argument is only
  /// null-checked. A missing or empty text falls back to the id itself, so callers never get null.
  /// </summary>
  public string GetApplicationText(string id, CultureInfo culture)
  {
   if (string.IsNullOrEmpty(id))
   {
    throw new XmlDatabaseServiceException("The specified Id is null or empty.");
   }

   if (culture == null)
   {
    throw new XmlDatabaseServiceException("The specified culture is null .");
   }

   string applicationTextWithoutFallback = GetApplicationTextWithoutFallback(id, culture);

   if (!string.IsNullOrEmpty(applicationTextWithoutFallback))
   {
    return applicationTextWithoutFallback;
   }

   return id;
  }

  /// <summary>
  /// Returns null rather than throwing on a cache miss, which lets GetApplicationText decide on the
  /// fallback.
  /// </summary>
  private string GetApplicationTextWithoutFallback(string id, CultureInfo culture)
  {
   if (string.IsNullOrEmpty(id))
   {
    throw new ArgumentNullException("id");
   }

   if (culture == null)
   {
    throw new ArgumentNullException("culture");
   }

   if (!_textCacheGroup.TextsProgramCache.Cache.ContainsKey(id))
   {
    return null;
   }

   return _textCacheGroup.TextsProgramCache.Cache[id];
  }

  /// <summary>
  /// Builds a property-name to value map from the article's image rows. When a name appears more
  /// than once, only its first value is kept, so duplicate rows do not make Add throw.
  /// </summary>
  public Dictionary<string, string> GetArticleImageProperties(string mlfb)
  {
   // Only null is rejected. An empty mlfb passes through to the cache lookup and normally yields
   // an empty map.
   if (mlfb == null)
   {
    throw new XmlDatabaseServiceException("The specified mlfb is null or empty.");
   }

   if (!_generalCacheGroup.ArticleImagesCache.Cache.ContainsKey(mlfb))
   {
    return new Dictionary<string, string>();
   }

   var dictionary = new Dictionary<string, string>();
   foreach (Schemas.ArticleImagesArticleImage articleImagesArticleImage in _generalCacheGroup.ArticleImagesCache.Cache[mlfb])
   {
    if (!dictionary.ContainsKey(articleImagesArticleImage.PropertyName))
    {
     dictionary.Add(articleImagesArticleImage.PropertyName, articleImagesArticleImage.PropertyValue);
    }
   }

   return dictionary;
  }

  /// <summary>
  /// Returns the mlfbs registered under a device type in ArticleDeviceTypeCache, or an empty
  /// sequence for an unknown type.
  /// </summary>
  private IEnumerable<string> GetArticleMlfbs(string productType)
  {
   if (productType == null)
   {
    throw new ArgumentNullException("productType");
   }

   if (!_generalCacheGroup.ArticleDeviceTypeCache.Cache.ContainsKey(productType))
   {
    return Enumerable.Empty<string>();
   }

   return _generalCacheGroup.ArticleDeviceTypeCache.Cache[productType];
  }

  /// <summary>
  /// Finds ids whose "ColourCode" property equals the given label type. If the "ColourCode" key is
  /// absent, the result is empty.
  /// </summary>
  private IEnumerable<string> GetArticleMlfbsFromColorCode(string colorLabelType)
  {
   if (!_generalCacheGroup.PropertiesCacheByPropertyKey.Cache.ContainsKey("ColourCode"))
   {
    return new List<string>();
   }

   return _generalCacheGroup.PropertiesCacheByPropertyKey.Cache["ColourCode"].Where((Schemas.PropertiesProperty prop) => prop.PropertyValue == colorLabelType).Select((Schemas.PropertiesProperty prop) => prop.ID);
  }

  public IEnumerable<string> GetArticlesForDeviceType(string deviceTypeId)
  {
   if (deviceTypeId == null)
   {
    throw new ArgumentNullException("deviceTypeId");
   }

   return GetArticleMlfbs(deviceTypeId);
  }

  /// <summary>
  /// Returns the first entry of the article's ArticlesCache list formatted with the invariant
  /// culture. It returns null when the mlfb is not an article, and GetArticleTypeForCatalogItem
  /// relies on that null.
  /// </summary>
  public string GetArticleType(string mlfb)
  {
   if (mlfb == null)
   {
    throw new ArgumentNullException("mlfb");
   }

   if (!_generalCacheGroup.ArticlesCache.Cache.ContainsKey(mlfb))
   {
    return null;
   }

   return _generalCacheGroup.ArticlesCache.Cache[mlfb].FirstOrDefault().ToString(CultureInfo.InvariantCulture);
  }

  public string GetArticleType(Article article)
  {
   return GetArticleType(article.Mlfb);
  }

  [Obsolete("GetArticleTypeForCatalogItem(string) verwenden und CatalogItemID direkt übergeben")]
  private string GetArticleTypeForCatalogItem(Catalogs catalogItem)
  {
   return GetArticleTypeForCatalogItem(catalogItem.CatalogItemID);
  }

  /// <summary>
  /// Maps a catalog item id to its catalog article type in two steps. The id must be a known
  /// article, and its article type must appear in ArticleTypeToCatalogArticleType. If either step
  /// fails, the result is null.
  /// </summary>
  private string GetArticleTypeForCatalogItem(string catalogItemId)
  {
   string articleType = GetArticleType(catalogItemId);
   if (articleType == null)
   {
    return null;
   }

   if (!XmlDatabaseServiceConstants.ArticleTypeToCatalogArticleType.ContainsKey(articleType))
   {
    return null;
   }

   return XmlDatabaseServiceConstants.ArticleTypeToCatalogArticleType[articleType];
  }

  /// <summary>
  /// Searches only the catalog of the given device. It returns null when that catalog is unknown or
  /// no entry has the id, otherwise the first matching entry's position.
  /// </summary>
  public string GetCatalogItemPosition(string catalogItemId, string device)
  {
   if (!_generalCacheGroup.CatalogCache.Cache.ContainsKey(device))
   {
    return null;
   }

   return _generalCacheGroup.CatalogCache.Cache[device].FirstOrDefault((Catalogs x) => x.CatalogItemID == catalogItemId)?.CatalogPosition;
  }

  /// <summary>
  /// Returns the raw catalog entries of a product, or an empty list for an empty or unknown
  /// product.
  /// </summary>
  private IEnumerable<Catalogs> GetCatalogItems(string productType)
  {
   if (string.IsNullOrEmpty(productType))
   {
    return new List<Catalogs>();
   }

   if (!_generalCacheGroup.CatalogCache.Cache.ContainsKey(productType))
   {
    return new List<Catalogs>();
   }

   return _generalCacheGroup.CatalogCache.Cache[productType];
  }

  /// <summary>
  /// Returns the direct children of the parent in the product catalog. The parent must have a
  /// position, because children are found by position prefix and depth.
  /// </summary>
  public IEnumerable<CatalogItem> GetCatalogItems(string product, CatalogItem parentCatalogItem, CultureInfo culture)
  {
   var list = new List<CatalogItem>();
   string position = parentCatalogItem.Position;
   if (string.IsNullOrEmpty(position))
   {
    throw new XmlDatabaseServiceException("catalog position of parent element is null or empty");
   }

   int childDotCount = position.Count((char item) => item == '.') + 1;
   string searchPosition = position + ".";

   foreach (Catalogs catalogItem in GetCatalogItems(product))
   {
    // Ordinal comparison keeps the prefix test independent of the current culture.
    if (!catalogItem.CatalogPosition.StartsWith(searchPosition, StringComparison.Ordinal))
    {
     continue;
    }

    if (catalogItem.CatalogPosition.Count((char item) => item == '.') == childDotCount)
    {
     list.Add(CreateCatalogItem(catalogItem, culture, parentCatalogItem));
    }
   }

   // Drops unpublished items and then sorts by the numeric last segment, so "1.2.10" follows
   // "1.2.9". Convert.ToInt32 throws if a last segment is not a number. IsPublished runs per item
   // and can throw when no unit is known for "Published".
   return list.AsParallel().Where(IsPublished).OrderBy((CatalogItem item) => Convert.ToInt32(item.Position.Substring(item.Position.LastIndexOf('.') + 1)));
  }

  /// <summary>
  /// Returns the first id that has the given ColourCode value and is also a member of the
  /// "ColorCodeLabel" group. If no id qualifies, it returns an empty string.
  /// </summary>
  public string GetColorCodeLabel(string colorLabelType)
  {
   if (colorLabelType == null)
   {
    throw new ArgumentNullException("colorLabelType");
   }

   IEnumerable<string> articleMlfbsFromColorCode = GetArticleMlfbsFromColorCode(colorLabelType);
   var result = string.Empty;
   foreach (string item in articleMlfbsFromColorCode)
   {
    if (_generalCacheGroup.GroupsCache.Cache.ContainsKey("ColorCodeLabel") && _generalCacheGroup.GroupsCache.Cache["ColorCodeLabel"].Contains(item))
    {
     result = item;
    }

    // Stops at the first qualifying id, so later matches never replace it.
    if (!string.IsNullOrEmpty(result))
    {
     return result;
    }
   }

   return result;
  }

  /// <summary>
  /// Flattens every device-family list from the cache into one list, taking each family's catalog
  /// position from its catalog entry.
  /// </summary>
  public List<DeviceFamily> GetDeviceFamilies()
  {
   var list = new List<DeviceFamily>();
   foreach (IList<Catalogs> value in _generalCacheGroup.DeviceFamiliesCache.Cache.Values)
   {
    list.AddRange(value.Select((Catalogs dev) => new DeviceFamily(dev.CatalogItemID)
    {
     CatalogPosition = dev.CatalogPosition
    }));
   }

   return list;
  }

  /// <summary>
  /// Uses only the device-type row marked as the primary family. It returns null when no such row
  /// exists or its family name is empty. The row's numeric Sort becomes the CatalogPosition string.
  /// </summary>
  public DeviceFamily GetDeviceFamily(string deviceTypeId)
  {
   if (string.IsNullOrEmpty(deviceTypeId))
   {
    throw new XmlDatabaseServiceException("device type is not set", new ArgumentNullException("deviceTypeId"));
   }

   Schemas.DeviceTypesDeviceType deviceTypesDeviceType = _generalCacheGroup.DeviceTypes.Cache.DeviceType.FirstOrDefault((Schemas.DeviceTypesDeviceType deviceType) => deviceType.PrimaryDeviceFamily && deviceType.DeviceType == deviceTypeId);
   if (string.IsNullOrEmpty(deviceTypesDeviceType?.DeviceFamily))
   {
    return null;
   }

   return new DeviceFamily(deviceTypesDeviceType.DeviceFamily)
   {
    CatalogPosition = deviceTypesDeviceType.Sort.ToString()
   };
  }

  /// <summary>
  /// Lists published device types of the family ordered by Sort, built lazily. With
  /// onlyPrimaryDeviceFamily set, only rows whose family is the type's primary one are included. A
  /// null family or one without a name gives an empty list.
  /// </summary>
  public IEnumerable<DeviceType> GetDeviceTypes(DeviceFamily deviceFamily, bool onlyPrimaryDeviceFamily)
  {
   if (string.IsNullOrEmpty(deviceFamily?.Name))
   {
    return new List<DeviceType>();
   }

   if (onlyPrimaryDeviceFamily)
   {
    return from deviceType in _generalCacheGroup.DeviceTypes.Cache.DeviceType
     where deviceType.Published && deviceType.DeviceFamily == deviceFamily.Name && deviceType.PrimaryDeviceFamily
     orderby deviceType.Sort
     select new DeviceType(deviceType.DeviceType, deviceFamily) into item
     select item;
   }

   return from deviceType in _generalCacheGroup.DeviceTypes.Cache.DeviceType
    where deviceType.Published && deviceType.DeviceFamily == deviceFamily.Name
    orderby deviceType.Sort
    select new DeviceType(deviceType.DeviceType, deviceFamily) into item
    select item;
  }

  /// <summary>
  /// Lazily yields one DeviceType for each device type whose article list contains the mlfb. The
  /// family comes from the first device-type row with that name, which need not be the primary one.
  /// Device types without any row are skipped.
  /// </summary>
  public IEnumerable<DeviceType> GetDeviceTypesForArticle(string mlfb)
  {
   if (string.IsNullOrEmpty(mlfb))
   {
    yield break;
   }

   IEnumerable<string> enumerable = from mlfbs in _generalCacheGroup.ArticleDeviceTypeCache.Cache
    where mlfbs.Value.Contains(mlfb)
    select mlfbs.Key;
   foreach (string articlesDeviceType in enumerable)
   {
    Schemas.DeviceTypesDeviceType deviceTypesDeviceType = _generalCacheGroup.DeviceTypes.Cache.DeviceType.FirstOrDefault((Schemas.DeviceTypesDeviceType deviceType) => deviceType.DeviceType == articlesDeviceType);
    if (deviceTypesDeviceType != null)
    {
     yield return new DeviceType(articlesDeviceType, new DeviceFamily(deviceTypesDeviceType.DeviceFamily));
    }
   }
  }

  /// <summary>
  /// Returns the Sort of the device type's row, or 0 when the type is unknown. With no family
  /// given, the first row wins. With a family that has no matching row, a warning is logged and 0
  /// is returned.
  /// </summary>
  public int GetDeviceTypeSort(string deviceTypeId, string familyName)
  {
   List<Schemas.DeviceTypesDeviceType> list = _generalCacheGroup.DeviceTypes.Cache.DeviceType.Where((Schemas.DeviceTypesDeviceType device) => device.DeviceType == deviceTypeId).ToList();
   if (!list.Any())
   {
    return 0;
   }

   if (string.IsNullOrEmpty(familyName))
   {
    return list.First().Sort;
   }

   Schemas.DeviceTypesDeviceType deviceTypesDeviceType = list.FirstOrDefault((Schemas.DeviceTypesDeviceType item) => item.DeviceFamily == familyName);
   if (deviceTypesDeviceType == null)
   {
    _logger?.Warning(new Exception($"device type '{deviceTypeId}' could not be assigned to the family '{familyName}'."), this);
    return 0;
   }

   return deviceTypesDeviceType.Sort;
  }

  /// <summary>
  /// Returns the first value of the property. When there is none, it returns a ValueWithUnit marked
  /// null but carrying the property's unit, so callers can still read the unit. It throws only when
  /// no unit for the key is known anywhere.
  /// </summary>
  public ValueWithUnit GetFirstOrDefaultPropertiesValue(string id, string propertyKey, bool includeTechnicalData = false)
  {
   if (string.IsNullOrEmpty(id))
   {
    throw new XmlDatabaseServiceException("The specified id is null or empty.");
   }

   if (string.IsNullOrEmpty(propertyKey))
   {
    throw new XmlDatabaseServiceException("The specified propertyKey is null or empty.");
   }

   // The equality check is against C# null. A value found here may still report IsNull.
   ValueWithUnit valueWithUnit = GetPropertiesValue(id, propertyKey, includeTechnicalData).FirstOrDefault();
   if (null != valueWithUnit)
   {
    return valueWithUnit;
   }

   // Property units take precedence. Technical-value units are consulted only when
   // includeTechnicalData is set.
   if (_generalCacheGroup.UnitsCacheByPropertyKeys.Cache.TryGetValue(propertyKey, out var value))
   {
    return ValueWithUnit.CreateNull(Unit.ParseName(value));
   }

   if (includeTechnicalData && _generalCacheGroup.TechnicalValueUnitsCache.Cache.TryGetValue(propertyKey, out var technicalValueUnit))
   {
    return ValueWithUnit.CreateNull(Unit.ParseName(technicalValueUnit));
   }

   throw new XmlDatabaseServiceException(string.Format("Unit for PropertyKey {0} could not be found.", propertyKey));
  }

  /// <summary>
  /// Filters in one direction only: by areaName it yields group names, by groupName it yields area
  /// names. Passing both logs an error and returns an empty list. Passing neither falls through to
  /// the groupName query with a null name, which matches only rows whose GroupName is null.
  /// </summary>
  public IEnumerable<string> GetGraphicAreaAssignments(string areaName = null, string groupName = null)
  {
   if (!string.IsNullOrEmpty(areaName) && !string.IsNullOrEmpty(groupName))
   {
    _logger?.Error(new XmlDatabaseServiceException("The method 'GetGraphicAreaAssignments' should be called either 'areaName' or 'groupName'. If both are specified, the function can not be determined."), this);
    return new List<string>();
   }

   if (!string.IsNullOrEmpty(areaName))
   {
    return from areaAssignment in _generalCacheGroup.AreasAssignments.Cache.AreasAssignment
     where areaAssignment.AreaName == areaName
     select areaAssignment into item
     select item.GroupName;
   }

   return from areaAssignment in _generalCacheGroup.AreasAssignments.Cache.AreasAssignment
    where areaAssignment.GroupName == groupName
    select areaAssignment into item
    select item.AreaName;
  }

  /// <summary>
  /// Yields the area, property and value triples of a graphic template lazily, or an empty list for
  /// an empty template id.
  /// </summary>
  public IEnumerable<GraphicAreaProperty> GetGraphicAreaProperties(string templateId)
  {
   if (string.IsNullOrEmpty(templateId))
   {
    return new List<GraphicAreaProperty>();
   }

   return from graphic in _generalCacheGroup.GraphicTemplatesAreas.Cache.GraphicTemplatesArea
    where graphic.TemplateId == templateId
    select graphic into property
    select new GraphicAreaProperty
    {
     AreaName = property.AreaName,
     Property = property.Property,
     Value = property.PropertyValue
    };
  }

  /// <summary>
  /// Returns the type of the first row for the area, or null when the name is empty or unknown.
  /// </summary>
  public string GetGraphicAreaType(string areaName)
  {
   if (string.IsNullOrEmpty(areaName))
   {
    return null;
   }

   return _generalCacheGroup.GraphicAreasTypes.Cache.GraphicAreasType.FirstOrDefault((Schemas.GraphicAreasTypesGraphicAreasType graphicAreaType) => graphicAreaType.AreaName == areaName)?.AreaType;
  }

  /// <summary>
  /// Picks the source's graphic row whose ImageType string equals the enum member's name. It
  /// returns null for an empty or unknown source, an empty row list, or no row of that image type.
  /// </summary>
  public GraphicProperties GetGraphicProperties(string sourceId, ImageTypes imageType)
  {
   if (string.IsNullOrEmpty(sourceId))
   {
    return null;
   }

   if (!_generalCacheGroup.GraphicPropertyCache.Cache.ContainsKey(sourceId))
   {
    return null;
   }

   IList<Schemas.GraphicPropertiesGraphicProperty> list = _generalCacheGroup.GraphicPropertyCache.Cache[sourceId];
   if (!list.Any())
   {
    return null;
   }

   Schemas.GraphicPropertiesGraphicProperty graphicPropertiesGraphicProperty = list.FirstOrDefault((Schemas.GraphicPropertiesGraphicProperty prop) => prop.ImageType == imageType.ToString());
   if (graphicPropertiesGraphicProperty == null)
   {
    return null;
   }

   return new GraphicProperties
   {
    SourceId = sourceId,
    ImageType = imageType,
    Path = graphicPropertiesGraphicProperty.Path,
    TemplateId = graphicPropertiesGraphicProperty.TemplateId,
    ScaleFactor = graphicPropertiesGraphicProperty.ScaleFactor
   };
  }

  /// <summary>
  /// Returns the cached member list of the group as it is, or an empty sequence for an empty or
  /// unknown name.
  /// </summary>
  public IEnumerable<string> GetGroupMembers(string groupName)
  {
   if (string.IsNullOrEmpty(groupName))
   {
    return Enumerable.Empty<string>();
   }

   if (_generalCacheGroup.GroupsCache.Cache.ContainsKey(groupName))
   {
    return _generalCacheGroup.GroupsCache.Cache[groupName];
   }

   return Enumerable.Empty<string>();
  }

  /// <summary>
  /// Reverse lookup of GetGroupMembers that reads the separate member-to-groups cache.
  /// </summary>
  public IEnumerable<string> GetGroupNames(string groupMember)
  {
   if (string.IsNullOrEmpty(groupMember))
   {
    return new List<string>();
   }

   if (!_generalCacheGroup.GroupsOfMemberCache.Cache.ContainsKey(groupMember))
   {
    return Enumerable.Empty<string>();
   }

   return _generalCacheGroup.GroupsOfMemberCache.Cache[groupMember];
  }

  /// <summary>
  /// Returns an empty string rather than null for ids missing from the group-type cache.
  /// </summary>
  public string GetGroupTextId(string id)
  {
   if (_generalCacheGroup.GroupTypeCache.Cache.ContainsKey(id))
   {
    return _generalCacheGroup.GroupTypeCache.Cache[id];
   }

   return string.Empty;
  }

  /// <summary>
  /// Lazily lists the ids whose value for the key equals propertyValue exactly and
  /// case-sensitively.
  /// </summary>
  public IEnumerable<string> GetIdByPropertyKeyPropertyValue(string propertyKey, string propertyValue)
  {
   if (!_generalCacheGroup.PropertiesCacheByPropertyKey.Cache.ContainsKey(propertyKey))
   {
    return new List<string>();
   }

   return _generalCacheGroup.PropertiesCacheByPropertyKey.Cache[propertyKey].Where((Schemas.PropertiesProperty prop) => prop.PropertyValue == propertyValue).Select((Schemas.PropertiesProperty prop) => prop.ID);
  }

  [Obsolete("GetIdByPropertyKeyPropertyValueForDeviceType(string) verwenden und Name direkt übergeben")]
  public IEnumerable<string> GetIdByPropertyKeyPropertyValueForDeviceType(DeviceType deviceType, string propertyKey, string propertyValue, bool blanked = false)
  {
   return GetIdByPropertyKeyPropertyValueForDeviceType(deviceType.Name, propertyKey, propertyValue, blanked);
  }

  /// <summary>
  /// Selects ids whose property matches the value. With blanked, the comparison ignores case and
  /// separator characters. A null device type returns every matching id. Otherwise the result is
  /// intersected with the device type's articles, which also removes duplicates and keeps the
  /// device type's article order.
  /// </summary>
  public IEnumerable<string> GetIdByPropertyKeyPropertyValueForDeviceType(string deviceType, string propertyKey, string propertyValue, bool blanked = false)
  {
   if (string.IsNullOrEmpty(propertyKey))
   {
    throw new XmlDatabaseServiceException("property key is not given.");
   }

   if (string.IsNullOrEmpty(propertyValue))
   {
    throw new XmlDatabaseServiceException("property value is not given.");
   }

   if (blanked)
   {
    IEnumerable<string> possibleIdsBlanked = GetPossibleIdsBlanked(propertyKey, propertyValue);
    if (deviceType == null)
    {
     return possibleIdsBlanked;
    }

    return GetArticlesForDeviceType(deviceType).Intersect(possibleIdsBlanked);
   }

   IEnumerable<string> possibleIds = GetPossibleIds(propertyKey, propertyValue);
   if (deviceType == null)
   {
    return possibleIds;
   }

   return GetArticlesForDeviceType(deviceType).Intersect(possibleIds);
  }

  /// <summary>
  /// Treats the article's "Image" property value as the id of an image entry and reads that entry's
  /// "Height" and "Width". With no image, it returns an empty string and zero-metre sizes, so the
  /// out values are always set.
  /// </summary>
  public string GetImage(string id, out ValueWithUnit height, out ValueWithUnit width)
  {
   if (string.IsNullOrEmpty(id))
   {
    throw new XmlDatabaseServiceException("The specified Id is null or empty.");
   }

   // This call throws if the article has no "Image" value and no unit is registered for "Image".
   ValueWithUnit firstOrDefaultPropertiesValue = GetFirstOrDefaultPropertiesValue(id, "Image");
   if (null == firstOrDefaultPropertiesValue || firstOrDefaultPropertiesValue.IsNull)
   {
    height = ValueWithUnit.Create("0", Unit.Meter);
    width = ValueWithUnit.Create("0", Unit.Meter);
    return string.Empty;
   }

   height = GetFirstOrDefaultPropertiesValue(firstOrDefaultPropertiesValue.AsString(), "Height");
   width = GetFirstOrDefaultPropertiesValue(firstOrDefaultPropertiesValue.AsString(), "Width");
   return firstOrDefaultPropertiesValue.AsString();
  }

  [Obsolete("Nicht mehr verwenden. Stattdessen den IGroupService verwenden.")]
  public IEnumerable<string> GetIntersectGroupMembers(params string[] groupNames)
  {
   throw new NotImplementedException();
  }

  [Obsolete("Nicht mehr verwenden. Stattdessen den IGroupService verwenden.")]
  public IEnumerable<string> GetIntersectGroupNames(params string[] groupMember)
  {
   throw new NotImplementedException();
  }

  /// <summary>
  /// Returns the properties of the first interface of the article with the given name. An unknown
  /// article or interface yields null. The last constructor argument is always passed as null here.
  /// </summary>
  public NetworkInterfaceProperties GetNetworkInterfaceProperties(string mlfb, string interfaceName)
  {
   if (string.IsNullOrEmpty(mlfb))
   {
    throw new ArgumentNullException("mlfb");
   }

   if (string.IsNullOrEmpty(interfaceName))
   {
    throw new ArgumentNullException("interfaceName");
   }

   if (!_generalCacheGroup.NetworkInterfacesByMlfbCache.Cache.ContainsKey(mlfb))
   {
    return null;
   }

   return (from ni in _generalCacheGroup.NetworkInterfacesByMlfbCache.Cache[mlfb]
    where ni.InterfaceName == interfaceName
    select ni into np
    select new NetworkInterfaceProperties(np.Sort, np.NetworkType, np.RunningModeMaster, np.RunningModeSlave, np.Slaves, np.HwKonfigSubSlot, np.NameInGrafic, np.VirtualInterface, null)).FirstOrDefault();
  }

  /// <summary>
  /// Builds the article's interfaces with their ports. First it collects the ports of every
  /// interface, then it group-joins them back on NetworkInterfaceId. An interface without ports
  /// still appears, with an empty port list, and an unknown article gives an empty list.
  /// </summary>
  public List<NetworkInterface> GetNetworkInterfacesWithNetworkPorts(string articleMlfb)
  {
   if (!_generalCacheGroup.NetworkInterfacesByMlfbCache.Cache.ContainsKey(articleMlfb))
   {
    return new List<NetworkInterface>();
   }

   var networkPorts = new List<Schemas.NetworkPortsNetworkPort>();
   IList<Schemas.NetworkInterfacesNetworkInterface> networkInterfaces = _generalCacheGroup.NetworkInterfacesByMlfbCache.Cache[articleMlfb];
   foreach (Schemas.NetworkInterfacesNetworkInterface networkInterface in networkInterfaces)
   {
    if (_generalCacheGroup.NetworkPortsByIdCache.Cache.ContainsKey(networkInterface.NetworkInterfaceId))
    {
     networkPorts.AddRange(_generalCacheGroup.NetworkPortsByIdCache.Cache[networkInterface.NetworkInterfaceId]);
    }
   }

   // A group join keeps every interface and gathers only the ports whose NetworkInterfacesId
   // matches its id. The output follows the interface order of the cache.
   var interfacePortsGroups = from ni in networkInterfaces
    join networkPort in networkPorts on ni.NetworkInterfaceId equals networkPort.NetworkInterfacesId into interfacePortsGroup
    select new { NetworkInterface = ni, NetworkPorts = interfacePortsGroup, IsVirtual = ni.VirtualInterface };

   var result = new List<NetworkInterface>();
   foreach (var group in interfacePortsGroups)
   {
    var item = new NetworkInterface(group.NetworkInterface.InterfaceName, group.NetworkInterface.NetworkType)
    {
     IsVirtual = group.IsVirtual,
     Sort = group.NetworkInterface.Sort
    };
    item.Ports.AddRange(group.NetworkPorts.Select((Schemas.NetworkPortsNetworkPort np) => new Port(np.NetworkPortName, np.PlugTypeGroup, np.NetworkPortSort)));
    result.Add(item);
   }

   return result;
  }

  /// <summary>
  /// An empty mlfb gives null while an unknown mlfb gives an empty list, so callers have to handle
  /// both. The Mlfb filter repeats the cache key as a second check.
  /// </summary>
  public IEnumerable<ArticlePinAssignment> GetPinAssignments(string mlfb)
  {
   if (string.IsNullOrEmpty(mlfb))
   {
    return null;
   }

   if (!_generalCacheGroup.PinAssignmentsCache.Cache.ContainsKey(mlfb))
   {
    return new List<ArticlePinAssignment>();
   }

   return from pa in _generalCacheGroup.PinAssignmentsCache.Cache[mlfb]
    where pa.Mlfb == mlfb
    select pa into assignment
    select new ArticlePinAssignment(assignment.Mlfb, assignment.TablePosition, assignment.TablePositionText, assignment.Mapping, assignment.MappingValue);
  }

  /// <summary>
  /// Returns only properties whose source is "PMD", keyed by property key. ToDictionary throws
  /// ArgumentException if one id has two PMD properties with the same key.
  /// </summary>
  public Dictionary<string, ValueWithUnit> GetPmdDatas(string id)
  {
   if (string.IsNullOrEmpty(id))
   {
    return new Dictionary<string, ValueWithUnit>();
   }

   if (!_generalCacheGroup.PropertiesCacheById.Cache.ContainsKey(id))
   {
    return new Dictionary<string, ValueWithUnit>();
   }

   return _generalCacheGroup.PropertiesCacheById.Cache[id].Where((PropertyValueObject prop) => prop.PropertySource == "PMD").ToDictionary((PropertyValueObject p) => p.Key, (PropertyValueObject p) => p.Value);
  }

  /// <summary>
  /// Exact-match counterpart of GetPossibleIdsBlanked, with the same body as
  /// GetIdByPropertyKeyPropertyValue.
  /// </summary>
  private IEnumerable<string> GetPossibleIds(string propertyKey, string propertyValue)
  {
   if (!_generalCacheGroup.PropertiesCacheByPropertyKey.Cache.ContainsKey(propertyKey))
   {
    return new List<string>();
   }

   return _generalCacheGroup.PropertiesCacheByPropertyKey.Cache[propertyKey].Where((Schemas.PropertiesProperty prop) => prop.PropertyValue == propertyValue).Select((Schemas.PropertiesProperty prop) => prop.ID);
  }

  /// <summary>
  /// Compares after removing separators and upper-casing. A stored value loses spaces, slashes and
  /// commas, while the query loses only spaces and slashes. For example, a stored "24 V/DC" and the
  /// query "24v dc" both become "24VDC" and match.
  /// </summary>
  private IEnumerable<string> GetPossibleIdsBlanked(string propertyKey, string propertyValue)
  {
   if (!_generalCacheGroup.PropertiesCacheByPropertyKey.Cache.ContainsKey(propertyKey))
   {
    return new List<string>();
   }

   return from prop in _generalCacheGroup.PropertiesCacheByPropertyKey.Cache[propertyKey]
    where prop.PropertyValue.Replace(" ", "").Replace("/", "").Replace(",", "")
              .ToUpper() == propertyValue.Replace(" ", "").Replace("/", "").ToUpper()
    select prop into p
    select p.ID;
  }

  /// <summary>
  /// Returns the id's ordinary properties, followed by its technical values when requested. An
  /// unknown id contributes nothing rather than throwing.
  /// </summary>
  public IEnumerable<Tuple<string, ValueWithUnit>> GetPropertiesById(string identifiable, bool includeTechnicalData = false)
  {
   if (string.IsNullOrEmpty(identifiable))
   {
    throw new ArgumentNullException("identifiable");
   }

   if (!_generalCacheGroup.PropertiesCacheById.Cache.TryGetValue(identifiable, out var value))
   {
    value = new List<PropertyValueObject>();
   }

   IEnumerable<Tuple<string, ValueWithUnit>> propertyTuples = value.Select((PropertyValueObject p) => Tuple.Create(p.Key, p.Value));
   if (includeTechnicalData)
   {
    if (!_generalCacheGroup.TechnicalValuesCache.Cache.TryGetValue(identifiable, out var technicalValues))
    {
     technicalValues = new List<Schemas.TechnicalValuesTechnicalValue>();
    }

    // Conversion is deferred, so a technical value with no known unit throws from
    // CreateValueWithUnit while the caller enumerates, not here.
    IEnumerable<Tuple<string, ValueWithUnit>> technicalValueTuples = technicalValues.Select((Schemas.TechnicalValuesTechnicalValue technicalValue) => Tuple.Create(technicalValue.PmdKey, CreateValueWithUnit(technicalValue)));
    return propertyTuples.Concat(technicalValueTuples);
   }

   return propertyTuples;
  }

  public IEnumerable<ValueWithUnit> GetPropertiesValue(string id, string propertyKey)
  {
   return GetPropertiesValue(id, propertyKey, inclueTechnicalData: false);
  }

  /// <summary>
  /// Ordinary properties win. Technical values are searched only when the id has no ordinary
  /// property with that key and the flag is set. The parameter name is spelled as it stands.
  /// </summary>
  private IEnumerable<ValueWithUnit> GetPropertiesValue(string id, string propertyKey, bool inclueTechnicalData)
  {
   if (string.IsNullOrEmpty(id))
   {
    throw new XmlDatabaseServiceException("The specified id is null or empty.");
   }

   if (string.IsNullOrEmpty(propertyKey))
   {
    throw new XmlDatabaseServiceException("The specified propertyKey is null or empty.");
   }

   if (_generalCacheGroup.PropertiesCacheById.Cache.TryGetValue(id, out var value))
   {
    // Materialised so that Any does not force a second scan of the cache list.
    List<PropertyValueObject> list = value.Where((PropertyValueObject pv) => pv.Key == propertyKey).ToList();
    if (list.Any())
    {
     return list.Select((PropertyValueObject prop) => prop.Value);
    }
   }

   if (!inclueTechnicalData)
   {
    return Enumerable.Empty<ValueWithUnit>();
   }

   if (!_generalCacheGroup.TechnicalValuesCache.Cache.TryGetValue(id, out var technicalValues))
   {
    return Enumerable.Empty<ValueWithUnit>();
   }

   return technicalValues.Where((Schemas.TechnicalValuesTechnicalValue pv) => pv.PmdKey == propertyKey).Select(CreateValueWithUnit);
  }

  /// <summary>
  /// Maps each rack mlfb that can hold the article to its device type. Every slot-info id of the
  /// article is looked up in RackInfosByIdCache, and only the first rack row per id is used. An
  /// empty deviceType disables filtering, and for duplicate rack mlfbs the first device type found
  /// is kept.
  /// </summary>
  public Dictionary<string, string> GetRacksForMlfb(string mlfb, string deviceType)
  {
   var dictionary = new Dictionary<string, string>();
   if (!_generalCacheGroup.SlotAssignmentsByMlfbCache.Cache.ContainsKey(mlfb))
   {
    return dictionary;
   }

   foreach (int rackInfoId in _generalCacheGroup.SlotAssignmentsByMlfbCache.Cache[mlfb])
   {
    if (_generalCacheGroup.RackInfosByIdCache.Cache.ContainsKey(rackInfoId))
    {
     Schemas.RackInfosRackInfo rackInfosRackInfo = _generalCacheGroup.RackInfosByIdCache.Cache[rackInfoId].First();
     string rackMlfb = rackInfosRackInfo.RackMlfb;
     string rackDeviceType = rackInfosRackInfo.DeviceType;
     if (!string.IsNullOrEmpty(deviceType) && deviceType != rackDeviceType)
     {
      continue;
     }

     if (!dictionary.ContainsKey(rackMlfb))
     {
      dictionary.Add(rackMlfb, rackDeviceType);
     }
    }
   }

   return dictionary;
  }

  /// <summary>
  /// Returns a bare CatalogItem for the entry at an exact position in the device's catalog, with no
  /// text, article type or parent. It returns null if the device or position is unknown.
  /// </summary>
  public CatalogItem GetSingleCatalogItem(string position, string device)
  {
   if (!_generalCacheGroup.CatalogCache.Cache.ContainsKey(device))
   {
    return null;
   }

   Catalogs catalogs = _generalCacheGroup.CatalogCache.Cache[device].FirstOrDefault((Catalogs x) => x.CatalogPosition == position);
   if (catalogs == null)
   {
    return null;
   }

   return new CatalogItem(catalogs.CatalogItemID, null, null, catalogs.CatalogItemType, null)
   {
    Position = catalogs.CatalogPosition
   };
  }

  /// <summary>
  /// Returns the cached id list for the slot info, or an empty list.
  /// </summary>
  public IEnumerable<string> GetSlotAssignment(int slotInfoId)
  {
   if (!_generalCacheGroup.SlotAssignmentsByIdCache.Cache.ContainsKey(slotInfoId))
   {
    return new List<string>();
   }

   return _generalCacheGroup.SlotAssignmentsByIdCache.Cache[slotInfoId];
  }

  /// <summary>
  /// Lazily yields one slot type per slot-info id of the article, taken from the first rack row
  /// with that id. An empty or unknown mlfb ends the sequence at once, and ids without rack rows
  /// are skipped.
  /// </summary>
  public IEnumerable<SlotType> GetSlotAssignmentByMlfb(string mlfb)
  {
   if (string.IsNullOrEmpty(mlfb))
   {
    yield break;
   }

   if (!_generalCacheGroup.SlotAssignmentsByMlfbCache.Cache.ContainsKey(mlfb))
   {
    yield break;
   }

   IList<int> slotInfoIds = _generalCacheGroup.SlotAssignmentsByMlfbCache.Cache[mlfb];
   foreach (int item in slotInfoIds)
   {
    if (_generalCacheGroup.RackInfosByIdCache.Cache.ContainsKey(item))
    {
     Schemas.RackInfosRackInfo rackInfosRackInfo = _generalCacheGroup.RackInfosByIdCache.Cache[item].FirstOrDefault();
     if (rackInfosRackInfo != null)
     {
      // The rack type is not available on this path and is passed as null. Convert.ToInt32 turns
      // the stored SlotSort into the slot order.
      yield return new SlotType(rackInfosRackInfo.RackInfoID, rackInfosRackInfo.SlotName, Convert.ToInt32(rackInfosRackInfo.SlotSort), null);
     }
    }
   }
  }

  public SlotInfo GetSlotInfo(int slotId)
  {
   if (!_generalCacheGroup.SlotInfosByIdCache.Cache.ContainsKey(slotId))
   {
    return null;
   }

   return _generalCacheGroup.SlotInfosByIdCache.Cache[slotId];
  }

  /// <summary>
  /// Lists the rack's slots for a device type, lazily. A non-empty rackType also restricts the rows
  /// to that rack type, and an unknown rack yields an empty list.
  /// </summary>
  public IEnumerable<SlotType> GetSlotTypes(string rackMlfb, string deviceTypeId, string rackType = null)
  {
   if (!_generalCacheGroup.RackInfosByMlfbCache.Cache.ContainsKey(rackMlfb))
   {
    return new List<SlotType>();
   }

   if (!string.IsNullOrEmpty(rackType))
   {
    return from rackItem in _generalCacheGroup.RackInfosByMlfbCache.Cache[rackMlfb]
     where rackItem.DeviceType == deviceTypeId && rackItem.RackType == rackType
     select rackItem into item
     select new SlotType(item.RackInfoID, item.SlotName, item.SlotSort, item.RackType);
   }

   return from rackItem in _generalCacheGroup.RackInfosByMlfbCache.Cache[rackMlfb]
    where rackItem.DeviceType == deviceTypeId
    select rackItem into item
    select new SlotType(item.RackInfoID, item.SlotName, item.SlotSort, item.RackType);
  }

  /// <summary>
  /// Returns the substitute mlfb and flag of the first row whose original is the mlfb. With no
  /// substitute, it returns null.
  /// </summary>
  public Tuple<string, string> GetSubstituteById(string mlfb)
  {
   if (string.IsNullOrEmpty(mlfb))
   {
    throw new ArgumentNullException("mlfb");
   }

   return (from substitute in _generalCacheGroup.Substitutes.Cache.Substitute
    where substitute.OriginalMlfb == mlfb
    select substitute into item
    select Tuple.Create(item.SubstituteMlfb, item.Flag)).FirstOrDefault();
  }

  /// <summary>
  /// Lists every substitute row whose original mlfb contains the wildcard character at any
  /// position.
  /// </summary>
  public IEnumerable<Tuple<string, string, string>> GetSubstitutesByWildCard(char wildCard)
  {
   return from substitute in _generalCacheGroup.Substitutes.Cache.Substitute
    where substitute.OriginalMlfb.Contains(wildCard)
    select substitute into item
    select new Tuple<string, string, string>(item.OriginalMlfb, item.SubstituteMlfb, item.Flag);
  }

  /// <summary>
  /// Unlike CreateValueWithUnit, this keeps each value in its own TargetUnit and first passes the
  /// raw value through GetTechnicalValueText. A value with a text entry is therefore shown as that
  /// text.
  /// </summary>
  public IEnumerable<Tuple<string, ValueWithUnit>> GetTechnicalDatas(string id)
  {
   if (string.IsNullOrEmpty(id))
   {
    throw new ArgumentNullException("id");
   }

   if (!_generalCacheGroup.TechnicalValuesCache.Cache.ContainsKey(id))
   {
    return Enumerable.Empty<Tuple<string, ValueWithUnit>>();
   }

   IList<Schemas.TechnicalValuesTechnicalValue> list = _generalCacheGroup.TechnicalValuesCache.Cache[id];
   if (list == null)
   {
    return Enumerable.Empty<Tuple<string, ValueWithUnit>>();
   }

   return list.Select((Schemas.TechnicalValuesTechnicalValue d) => Tuple.Create(d.PmdKey, ValueWithUnit.Create(GetTechnicalValueText(d.Value), Unit.ParseName(d.TargetUnit))));
  }

  /// <summary>
  /// Looks for a header text in the requested language first, then in a second language, then in
  /// "de", and finally falls back to the id. A culture reporting "fr" tries fr, en, de. A culture
  /// reporting "en" tries en, de, de.
  /// </summary>
  public string GetTechnicalText(string id, CultureInfo culture)
  {
   string language = culture.TwoLetterISOLanguageName;
   if (!_textCacheGroup.TechnicalHeaderTextsCache.Cache.ContainsKey(id))
   {
    return string.Empty;
   }

   // The cache is already keyed by id, and the PmdKey test repeats that condition on each row.
   Schemas.TechnicalHeaderTextsTechnicalHeaderText technicalHeaderTextsTechnicalHeaderText = _textCacheGroup.TechnicalHeaderTextsCache.Cache[id].FirstOrDefault((Schemas.TechnicalHeaderTextsTechnicalHeaderText tht) => tht.PmdKey == id && tht.Language == language);
   if (technicalHeaderTextsTechnicalHeaderText != null)
   {
    return technicalHeaderTextsTechnicalHeaderText.Text;
   }

   technicalHeaderTextsTechnicalHeaderText = _textCacheGroup.TechnicalHeaderTextsCache.Cache[id].FirstOrDefault((Schemas.TechnicalHeaderTextsTechnicalHeaderText tht) => tht.PmdKey == id && tht.Language == ((language != "en") ? "en" : "de"));
   if (technicalHeaderTextsTechnicalHeaderText != null)
   {
    return technicalHeaderTextsTechnicalHeaderText.Text;
   }

   technicalHeaderTextsTechnicalHeaderText = _textCacheGroup.TechnicalHeaderTextsCache.Cache[id].FirstOrDefault((Schemas.TechnicalHeaderTextsTechnicalHeaderText tht) => tht.PmdKey == id && tht.Language == "de");
   if (technicalHeaderTextsTechnicalHeaderText == null)
   {
    return id;
   }

   return technicalHeaderTextsTechnicalHeaderText.Text;
  }

  /// <summary>
  /// Tries the exact key and then the lower-cased key, and otherwise returns the id, so a missing
  /// text never produces null. ToLower uses the current culture.
  /// </summary>
  public string GetTechnicalValueText(string valueId)
  {
   if (_textCacheGroup.TechnicalValueTextsCache.Cache.ContainsKey(valueId))
   {
    return _textCacheGroup.TechnicalValueTextsCache.Cache[valueId];
   }

   if (_textCacheGroup.TechnicalValueTextsCache.Cache.ContainsKey(valueId.ToLower()))
   {
    return _textCacheGroup.TechnicalValueTextsCache.Cache[valueId.ToLower()];
   }

   return valueId;
  }

  /// <summary>
  /// Resolves a text through a property. The id's properties of type textType hold text ids, and
  /// the first one present in TextsCache supplies the text. The culture is only null-checked,
  /// because the text group already belongs to the current culture, and a miss returns the id.
  /// </summary>
  public string GetText(string id, string textType, CultureInfo culture)
  {
   if (string.IsNullOrEmpty(id))
   {
    throw new XmlDatabaseServiceException("The specified Id is null or empty.");
   }

   if (!XmlDatabaseServiceConstants.TextTypes.Contains(textType))
   {
    throw new XmlDatabaseServiceException("The specified text type is not included in the list of text types");
   }

   if (culture == null)
   {
    throw new XmlDatabaseServiceException("The specified culture is null .");
   }

   string textWithoutFallback = GetTextWithoutFallback(id, textType);
   if (!string.IsNullOrEmpty(textWithoutFallback))
   {
    return textWithoutFallback;
   }

   return id;
  }

  /// <summary>
  /// Looks the id itself up in the current culture's TextsCache and falls back to the id, so
  /// CreateCatalogItem and SearchInCatalog always get a label.
  /// </summary>
  public string GetTextDirectly(string id, CultureInfo culture)
  {
   if (string.IsNullOrEmpty(id))
   {
    throw new XmlDatabaseServiceException("The specified Id is null or empty.");
   }

   if (culture == null)
   {
    throw new XmlDatabaseServiceException("The specified culture is null .");
   }

   string textDirectlyWithoutFallback = GetTextDirectlyWithoutFallback(id, culture);
   if (!string.IsNullOrEmpty(textDirectlyWithoutFallback))
   {
    return textDirectlyWithoutFallback;
   }

   return id;
  }

  private string GetTextDirectlyWithoutFallback(string id, CultureInfo culture)
  {
   if (string.IsNullOrEmpty(id))
   {
    throw new ArgumentNullException("id");
   }

   if (culture == null)
   {
    throw new ArgumentNullException("culture");
   }

   if (!_textCacheGroup.TextsCache.Cache.ContainsKey(id))
   {
    return null;
   }

   return _textCacheGroup.TextsCache.Cache[id];
  }

  /// <summary>
  /// Several properties can carry the text type. They are tried in cache order, and property values
  /// with no entry in TextsCache are skipped.
  /// </summary>
  private string GetTextWithoutFallback(string id, string textType)
  {
   if (!_generalCacheGroup.PropertiesCacheById.Cache.ContainsKey(id))
   {
    return null;
   }

   foreach (PropertyValueObject item in _generalCacheGroup.PropertiesCacheById.Cache[id].Where((PropertyValueObject item) => item.Key == textType))
   {
    if (_textCacheGroup.TextsCache.Cache.ContainsKey(item.Value.AsString()))
    {
     return _textCacheGroup.TextsCache.Cache[item.Value.AsString()];
    }
   }

   return null;
  }

  [Obsolete("Nicht mehr verwenden. Stattdessen den IGroupService verwenden.")]
  public IEnumerable<string> GetUnionGroupMembers(params string[] groupNames)
  {
   return null;
  }

  /// <summary>
  /// Unlike GetFirstOrDefaultPropertiesValue, this reads only technical-value units and throws when
  /// the key has none.
  /// </summary>
  public Unit GetUnit(string propertyKey)
  {
   if (!_generalCacheGroup.TechnicalValueUnitsCache.Cache.TryGetValue(propertyKey, out var value))
   {
    throw new XmlDatabaseServiceException(string.Format("Unit for PropertyKey {0} could not be found.", propertyKey));
   }

   return Unit.ParseName(value);
  }

  /// <summary>
  /// Returns each image row of the article as an (Attribut, PropertyName, PropertyValue) triple
  /// without removing duplicates, unlike GetArticleImageProperties.
  /// </summary>
  public IEnumerable<Tuple<string, string, string>> GetXamlProperties(string mlfb)
  {
   if (mlfb == null)
   {
    throw new XmlDatabaseServiceException("The specified mlfb is null or empty.");
   }

   if (!_generalCacheGroup.ArticleImagesCache.Cache.ContainsKey(mlfb))
   {
    return new List<Tuple<string, string, string>>();
   }

   return _generalCacheGroup.ArticleImagesCache.Cache[mlfb].Select((Schemas.ArticleImagesArticleImage item) => new Tuple<string, string, string>(item.Attribut, item.PropertyName, item.PropertyValue));
  }

  /// <summary>
  /// Reports whether the catalog has any entry exactly one level below parentPosition, using the
  /// same prefix and dot-count rule as GetCatalogItems. An unknown device type gives false.
  /// </summary>
  public bool HasChilds(string deviceTypeId, string parentPosition)
  {
   if (string.IsNullOrEmpty(deviceTypeId))
   {
    throw new ArgumentNullException("deviceTypeId");
   }

   if (string.IsNullOrEmpty(parentPosition))
   {
    throw new ArgumentNullException("parentPosition");
   }

   int nextPositionLevel = parentPosition.Count((char item) => item == '.') + 1;
   if (!_generalCacheGroup.CatalogCache.Cache.ContainsKey(deviceTypeId))
   {
    return false;
   }

   return _generalCacheGroup.CatalogCache.Cache[deviceTypeId].Any(delegate(Catalogs catalogElement)
   {
    if (catalogElement.CatalogPosition.StartsWith(parentPosition + "."))
    {
     if (catalogElement.CatalogPosition.Count((char item) => item == '.') == nextPositionLevel)
     {
      // The "GoToDc24VoltCommand" entry is not counted as a child while the
      // "SolutionNavigation.Dc24VConfigurator" module is hidden. Any other child counts at once.
      return (!_editionsService.IsAppModuleHidden("SolutionNavigation.Dc24VConfigurator") || !(catalogElement.CatalogItemID == "GoToDc24VoltCommand")) ? true : false;
     }

     return false;
    }

    return false;
   });
  }

  /// <summary>
  /// True when at least one rack row of the mlfb belongs to the device type.
  /// </summary>
  public bool HasSlotTypes(string mlfb, string deviceType)
  {
   if (!_generalCacheGroup.RackInfosByMlfbCache.Cache.ContainsKey(mlfb))
   {
    return false;
   }

   return _generalCacheGroup.RackInfosByMlfbCache.Cache[mlfb].Count((Schemas.RackInfosRackInfo rackItem) => rackItem.DeviceType == deviceType) > 0;
  }

  public bool IsIdArticle(string id)
  {
   return _generalCacheGroup.ArticlesCache.Cache.ContainsKey(id);
  }

  /// <summary>
  /// Checks the device type's article list, so an unknown device type gives false instead of
  /// throwing.
  /// </summary>
  public bool IsMemberOfDeviceType(string mlfb, string deviceTypeId)
  {
   if (_generalCacheGroup.ArticleDeviceTypeCache.Cache.ContainsKey(deviceTypeId))
   {
    return _generalCacheGroup.ArticleDeviceTypeCache.Cache[deviceTypeId].Contains(mlfb);
   }

   return false;
  }

  /// <summary>
  /// False for empty arguments or an unknown group, so the method never throws on a missing key.
  /// </summary>
  public bool IsMemberOfGroup(string groupMember, string groupName)
  {
   if (string.IsNullOrEmpty(groupMember))
   {
    return false;
   }

   if (string.IsNullOrEmpty(groupName))
   {
    return false;
   }

   if (!_generalCacheGroup.GroupsCache.Cache.ContainsKey(groupName))
   {
    return false;
   }

   return _generalCacheGroup.GroupsCache.Cache[groupName].Contains(groupMember);
  }

  /// <summary>
  /// An item without a "Published" value counts as published. This relies on a unit being
  /// registered for "Published", because otherwise GetFirstOrDefaultPropertiesValue throws.
  /// </summary>
  private bool IsPublished(CatalogItem item)
  {
   ValueWithUnit firstOrDefaultPropertiesValue = GetFirstOrDefaultPropertiesValue(item.Id, "Published");
   if (!firstOrDefaultPropertiesValue.IsNull)
   {
    return firstOrDefaultPropertiesValue.AsBool();
   }

   return true;
  }

  /// <summary>
  /// Rebuilds only the text caches for the new culture. Lookups made afterwards read the new group
  /// through the field.
  /// </summary>
  private void OnCultureChanging(CultureInfo cultureInfo)
  {
   _textCacheGroup = new TextCacheGroup(cultureInfo, _xmlResourceService);
  }

  /// <summary>
  /// Returns the positions of catalog entries whose id or localized text contains the search text,
  /// ignoring case. Entries are ordered by position string, so "1.10" sorts before "1.2". Without
  /// resultWithDeviceTypeId, the entry whose id equals the device type is left out. An unknown
  /// device type gives an empty list.
  /// </summary>
  public List<string> SearchInCatalog(string deviceTypeId, string text, CultureInfo culture, bool resultWithDeviceTypeId)
  {
   if (resultWithDeviceTypeId)
   {
    if (_generalCacheGroup.CatalogCache.Cache.ContainsKey(deviceTypeId))
    {
     IOrderedEnumerable<Catalogs> orderedEnumerable = from catalogItem in _generalCacheGroup.CatalogCache.Cache[deviceTypeId]
      orderby catalogItem.CatalogPosition
      select catalogItem;
     var list = new List<string>();
     foreach (Catalogs item in orderedEnumerable)
     {
      // A match on the id skips the text lookup for that entry, so each position is added at most
      // once.
      if (item.CatalogItemID.ToLower().Contains(text.ToLower()))
      {
       list.Add(item.CatalogPosition);
       continue;
      }

      string textDirectly = GetTextDirectly(item.CatalogItemID, culture);
      if (!string.IsNullOrEmpty(textDirectly) && textDirectly.ToLower().Contains(text.ToLower()))
      {
       list.Add(item.CatalogPosition);
      }
     }

     return list;
    }
   }
   else if (_generalCacheGroup.CatalogCache.Cache.ContainsKey(deviceTypeId))
   {
    // Same search as the first branch, but the device type's own entry is removed before ordering.
    IOrderedEnumerable<Catalogs> orderedEnumerable = from catalogItem in _generalCacheGroup.CatalogCache.Cache[deviceTypeId]
     where catalogItem.CatalogItemID != deviceTypeId
     orderby catalogItem.CatalogPosition
     select catalogItem;
    var list = new List<string>();
    foreach (Catalogs item in orderedEnumerable)
    {
     if (item.CatalogItemID.ToLower().Contains(text.ToLower()))
     {
      list.Add(item.CatalogPosition);
      continue;
     }

     string textDirectly = GetTextDirectly(item.CatalogItemID, culture);
     if (!string.IsNullOrEmpty(textDirectly) && textDirectly.ToLower().Contains(text.ToLower()))
     {
      list.Add(item.CatalogPosition);
     }
    }

    return list;
   }

   return new List<string>();
  }
 }
}
