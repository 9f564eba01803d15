/*
 * Bundles the general, non-text XML data caches of the database service, building every one with
 * the same culture and resource service so that all of them read from one source. Construction
 * only creates the cache objects. LoadAll then fills them one after another on the calling thread,
 * so callers that need the data ready up front call it once after construction. The group holds
 * nothing but these read-only references. For caches built on ThreadsafeCache, calling LoadAll
 * again returns at once per cache unless Clear was called on it.
 */
using System.Globalization;
using Cyravex.Base.Services.Resources;
using Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Caches;
using Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Schemas;

namespace Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.CacheGroups
{
    internal class GeneralCacheGroup
    {
        /// <summary>
        /// The culture and resource service are passed on unchanged. Caches derived from
        /// XmlDatabaseServiceCache throw ArgumentNullException here if either is null, so a bad
        /// argument fails at construction rather than at load time.
        /// </summary>
        public GeneralCacheGroup(CultureInfo currentCulture, IXmlResourceService xmlResourceService)
        {
            ArticleDeviceTypeCache = new ArticleDeviceTypeCache(currentCulture, xmlResourceService);
            ArticleImagesCache = new ArticleImagesCache(currentCulture, xmlResourceService);
            ArticlesCache = new ArticlesCache(currentCulture, xmlResourceService);
            CatalogCache = new CatalogCache(currentCulture, xmlResourceService);
            DeviceFamiliesCache = new DeviceFamiliesCache(currentCulture, xmlResourceService);
            GraphicPropertyCache = new GraphicPropertyCache(currentCulture, xmlResourceService);
            GroupsCache = new GroupsCache(currentCulture, xmlResourceService);
            GroupsOfMemberCache = new GroupsOfMemberCache(currentCulture, xmlResourceService);
            GroupTypeCache = new GroupTypesCache(currentCulture, xmlResourceService);
            NetworkInterfacesByMlfbCache = new NetworkInterfacesByMlfbCache(currentCulture, xmlResourceService);
            NetworkPortsByIdCache = new NetworkPortsByIdCache(currentCulture, xmlResourceService);
            PinAssignmentsCache = new PinAssignmentsCache(currentCulture, xmlResourceService);
            // UnitsCacheByPropertyKeys has to be created before PropertiesCacheById, which
            // receives it as a constructor argument. Moving this line below would hand that
            // constructor a null reference.
            UnitsCacheByPropertyKeys = new UnitsCacheByPropertyKeys(currentCulture, xmlResourceService);
            PropertiesCacheById = new PropertiesCacheById(currentCulture, xmlResourceService, UnitsCacheByPropertyKeys);
            PropertiesCacheByPropertyKey = new PropertiesCacheByPropertyKey(currentCulture, xmlResourceService);
            RackInfosByIdCache = new RackInfosByIdCache(currentCulture, xmlResourceService);
            RackInfosByMlfbCache = new RackInfosByMlfbCache(currentCulture, xmlResourceService);
            SlotAssignmentsByIdCache = new SlotAssignmentsByIdCache(currentCulture, xmlResourceService);
            SlotAssignmentsByMlfbCache = new SlotAssignmentsByMlfbCache(currentCulture, xmlResourceService);
            SlotInfosByIdCache = new SlotInfosByIdCache(currentCulture, xmlResourceService);
            // The string is a schema name. Each of these six names appears in the list of schema
            // names that XmlDatabaseServiceCache deserializes, so any new name added here must
            // also be added to that list.
            ApplicationProperties = new SimpleSchemaCache<ApplicationProperties>(currentCulture, xmlResourceService, "ApplicationProperties");
            AreasAssignments = new SimpleSchemaCache<AreasAssignments>(currentCulture, xmlResourceService, "AreasAssignments");
            DeviceTypes = new SimpleSchemaCache<DeviceTypes>(currentCulture, xmlResourceService, "DeviceTypes");
            GraphicAreasTypes = new SimpleSchemaCache<GraphicAreasTypes>(currentCulture, xmlResourceService, "GraphicAreasTypes");
            GraphicTemplatesAreas = new SimpleSchemaCache<GraphicTemplatesAreas>(currentCulture, xmlResourceService, "GraphicTemplatesAreas");
            Substitutes = new SimpleSchemaCache<Substitutes>(currentCulture, xmlResourceService, "Substitutes");
            TechnicalValueUnitsCache = new TechnicalValueUnitsCache(currentCulture, xmlResourceService);
            TechnicalValuesCache = new TechnicalValuesCache(currentCulture, xmlResourceService);
        }

        public SimpleSchemaCache<ApplicationProperties> ApplicationProperties { get; }
        public SimpleSchemaCache<AreasAssignments> AreasAssignments { get; }
        public ArticleDeviceTypeCache ArticleDeviceTypeCache { get; }
        public ArticleImagesCache ArticleImagesCache { get; }
        public ArticlesCache ArticlesCache { get; }
        public CatalogCache CatalogCache { get; }
        public DeviceFamiliesCache DeviceFamiliesCache { get; }
        public SimpleSchemaCache<DeviceTypes> DeviceTypes { get; }
        public SimpleSchemaCache<GraphicAreasTypes> GraphicAreasTypes { get; }
        public GraphicPropertyCache GraphicPropertyCache { get; }
        public SimpleSchemaCache<GraphicTemplatesAreas> GraphicTemplatesAreas { get; }
        public GroupsCache GroupsCache { get; }
        public GroupTypesCache GroupTypeCache { get; }
        public GroupsOfMemberCache GroupsOfMemberCache { get; }
        public NetworkInterfacesByMlfbCache NetworkInterfacesByMlfbCache { get; }
        public NetworkPortsByIdCache NetworkPortsByIdCache { get; }
        public PinAssignmentsCache PinAssignmentsCache { get; }
        public PropertiesCacheById PropertiesCacheById { get; }
        public PropertiesCacheByPropertyKey PropertiesCacheByPropertyKey { get; }
        public UnitsCacheByPropertyKeys UnitsCacheByPropertyKeys { get; }
        public RackInfosByIdCache RackInfosByIdCache { get; }
        public RackInfosByMlfbCache RackInfosByMlfbCache { get; }
        public SlotAssignmentsByIdCache SlotAssignmentsByIdCache { get; }
        public SlotAssignmentsByMlfbCache SlotAssignmentsByMlfbCache { get; }
        public SlotInfosByIdCache SlotInfosByIdCache { get; }
        public SimpleSchemaCache<Substitutes> Substitutes { get; }
        public TechnicalValueUnitsCache TechnicalValueUnitsCache { get; }
        public TechnicalValuesCache TechnicalValuesCache { get; }

        /// <summary>
        /// Loads the caches in sequence on the calling thread. An exception from one Load ends the
        /// method, and every cache after it stays unloaded until it is loaded separately.
        /// </summary>
        public void LoadAll()
        {
            // DeviceFamiliesCache and UnitsCacheByPropertyKeys are constructed above but get no
            // Load call in this list.
            ArticleDeviceTypeCache.Load();
            ArticleImagesCache.Load();
            ArticlesCache.Load();
            CatalogCache.Load();
            GraphicPropertyCache.Load();
            GroupsCache.Load();
            GroupsOfMemberCache.Load();
            GroupTypeCache.Load();
            NetworkInterfacesByMlfbCache.Load();
            NetworkPortsByIdCache.Load();
            PinAssignmentsCache.Load();
            PropertiesCacheById.Load();
            PropertiesCacheByPropertyKey.Load();
            RackInfosByIdCache.Load();
            RackInfosByMlfbCache.Load();
            SlotAssignmentsByIdCache.Load();
            SlotAssignmentsByMlfbCache.Load();
            SlotInfosByIdCache.Load();
            // The six SimpleSchemaCache instances load after the specialised caches. None of the
            // calls here passes data to another, so the order only decides which cache is left
            // unloaded when an earlier one fails.
            ApplicationProperties.Load();
            AreasAssignments.Load();
            DeviceTypes.Load();
            GraphicAreasTypes.Load();
            GraphicTemplatesAreas.Load();
            Substitutes.Load();
            TechnicalValueUnitsCache.Load();
            TechnicalValuesCache.Load();
        }
    }
}
