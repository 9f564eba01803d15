/*
 * Loads the RackInfos XML data and builds a lookup from the RackMlfb string to the rack info rows
 * carrying it. It is the string-keyed counterpart of RackInfosByIdCache. Each row's four string
 * fields are first replaced through GetInterned, then AddToCache files the row under its RackMlfb.
 */
using System.Collections.Generic;
using Cyravex.Base.Services.Resources;
using Cyravex.Collections;
using Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Schemas;

namespace Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Caches
{
    internal class RackInfosByMlfbCache : XmlDatabaseServiceCache<Dictionary<string, IList<RackInfosRackInfo>>>
    {
        public RackInfosByMlfbCache(System.Globalization.CultureInfo cultureInfo, IXmlResourceService xmlResourceService) : base(cultureInfo, xmlResourceService)
        {
        }

        protected override Dictionary<string, IList<RackInfosRackInfo>> GetContent()
        {
            var rackInfos = LoadXmlSchemaFile<RackInfos>("RackInfos");
            Dictionary<string, IList<RackInfosRackInfo>> dictionary = new Dictionary<string, IList<RackInfosRackInfo>>();

            rackInfos.RackInfo.ForEach(InternalizeStrings);
            // Unlike RackInfosByIdCache, the key is a string, so it is passed through GetInterned
            // as well.
            AddToCache(dictionary, rackInfos.RackInfo, p => GetInterned(p.RackMlfb));
            return dictionary;
        }

        private static void InternalizeStrings(RackInfosRackInfo rackInfo)
        {
            rackInfo.DeviceType = GetInterned(rackInfo.DeviceType);
            rackInfo.RackMlfb = GetInterned(rackInfo.RackMlfb);
            rackInfo.RackType = GetInterned(rackInfo.RackType);
            rackInfo.SlotName = GetInterned(rackInfo.SlotName);
        }
    }
}
