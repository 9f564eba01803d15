/*
 * Loads the RackInfos XML data and builds a lookup from the integer RackInfoID to the rack info
 * rows with that id. GetContent replaces the four string fields of each row via GetInterned, then
 * AddToCache files the rows under RackInfoID.
 */
using System.Collections.Generic;
using Cyravex.Base.Services.Resources;
using Cyravex.Collections;
using Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Schemas;

namespace Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Caches
{
    internal class RackInfosByIdCache : XmlDatabaseServiceCache<Dictionary<int, IList<RackInfosRackInfo>>>
    {
        public RackInfosByIdCache(System.Globalization.CultureInfo cultureInfo, IXmlResourceService xmlResourceService) : base(cultureInfo, xmlResourceService)
        {
        }

        protected override Dictionary<int, IList<RackInfosRackInfo>> GetContent()
        {
            var rackInfos = LoadXmlSchemaFile<RackInfos>("RackInfos");
            Dictionary<int, IList<RackInfosRackInfo>> dictionary = new Dictionary<int, IList<RackInfosRackInfo>>();

            rackInfos.RackInfo.ForEach(InternalizeStrings);
            AddToCache(dictionary, rackInfos.RackInfo, p => p.RackInfoID);
            return dictionary;
        }

        /// <summary>
        /// Rewrites the same four fields as RackInfosByMlfbCache does. A new string field in
        /// RackInfosRackInfo has to be added in both places.
        /// </summary>
        private static void InternalizeStrings(RackInfosRackInfo rackInfo)
        {
            rackInfo.DeviceType = GetInterned(rackInfo.DeviceType);
            rackInfo.RackMlfb = GetInterned(rackInfo.RackMlfb);
            rackInfo.RackType = GetInterned(rackInfo.RackType);
            rackInfo.SlotName = GetInterned(rackInfo.SlotName);
        }
    }
}
