/*
 * Builds a lookup of device-family catalog entries. It loads the "Catalogs" schema file through
 * the base cache and keeps only rows whose CatalogItemType is "DeviceFamily". Each kept row is
 * copied into a Catalogs value object with its strings passed through GetInterned, and AddToCache
 * then files the objects under their Device value.
 */
using Cyravex.Base.Services.Resources;
using Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Schemas;
using Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.ValueObjects;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Catalogs = Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.ValueObjects.Catalogs;

namespace Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Caches
{
    internal class DeviceFamiliesCache : XmlDatabaseServiceCache<Dictionary<string, IList<Catalogs>>>
    {
        public DeviceFamiliesCache(
            CultureInfo cultureInfo,
            IXmlResourceService xmlResourceService)
            : base(cultureInfo, xmlResourceService)
        { }

        /// <summary>
        /// Copies the four catalog fields into a fresh value object, passing each one through
        /// GetInterned.
        /// </summary>
        private static Catalogs CreateCatalogsItem(CatalogsCatalog item)
        {
            return new Catalogs()
            {
                CatalogItemID = GetInterned(item.CatalogItemID),
                CatalogPosition = GetInterned(item.CatalogPosition),
                CatalogItemType = GetInterned(item.CatalogItemType),
                Device = GetInterned(item.Device)
            };
        }

        protected override Dictionary<string, IList<Catalogs>> GetContent()
        {
            // string.Equals here is ordinal and case-sensitive, so a spelling such as
            // "devicefamily" is not selected; the query is lazy and runs when AddToCache
            // enumerates it.
            var deviceFamiliesData = LoadXmlSchemaFile<Schemas.Catalogs>("Catalogs")
                .Catalog
                .Where(type => type.CatalogItemType.Equals("DeviceFamily"));

            var deviceFamiliesCache = new Dictionary<string, IList<Catalogs>>();

            // The value type is a list, so entries that share one Device value can sit under the
            // same key.
            AddToCache(deviceFamiliesCache, deviceFamiliesData.Select(CreateCatalogsItem), c => GetInterned(c.Device));
            return deviceFamiliesCache;
        }
    }
}
