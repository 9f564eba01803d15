/*
 * Maps each group type id from the "GroupTypes" schema file to its text id, with both strings
 * passed through GetInterned.
 */
using Cyravex.Base.Services.Resources;
using Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Schemas;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Caches
{
    internal class GroupTypesCache : XmlDatabaseServiceCache<Dictionary<string, string>>
    {
        public GroupTypesCache(CultureInfo culture, IXmlResourceService xmlResourceService)
            : base(culture, xmlResourceService)
        { }

        protected override Dictionary<string, string> GetContent()
        {
            // ToDictionary throws ArgumentException when two rows share a GroupTypeId, so ids must
            // be unique in the file or the cache cannot be built.
            return LoadXmlSchemaFile<GroupTypes>("GroupTypes")
                .GroupType.ToDictionary(
                    item => GetInterned(item.GroupTypeId),
                    item => GetInterned(item.TextId)
                    );
        }
    }
}
