/*
 * Loads the NetworkPorts XML data and builds a lookup from NetworkInterfacesId to the port rows
 * for that id. GetContent first passes the string fields of every row through GetInterned. It then
 * hands the rows to AddToCache with the id as key, so the stored rows already carry the replaced
 * strings.
 */
using System.Collections.Generic;
using Cyravex.Base.Services.Resources;
using Cyravex.Collections;
using Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Schemas;

namespace Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Caches
{
    internal class NetworkPortsByIdCache : XmlDatabaseServiceCache<Dictionary<int, IList<NetworkPortsNetworkPort>>>
    {
        public NetworkPortsByIdCache(System.Globalization.CultureInfo cultureInfo, IXmlResourceService xmlResourceService) : base(cultureInfo, xmlResourceService)
        {
        }

        protected override Dictionary<int, IList<NetworkPortsNetworkPort>> GetContent()
        {
            var properties = LoadXmlSchemaFile<NetworkPorts>("NetworkPorts");
            Dictionary<int, IList<NetworkPortsNetworkPort>> dictionary = new Dictionary<int, IList<NetworkPortsNetworkPort>>();

            properties.NetworkPort.ForEach(InternalizeStrings);
            // The key is the integer NetworkInterfacesId, so the key itself needs no GetInterned
            // call.
            AddToCache(dictionary, properties.NetworkPort, n => n.NetworkInterfacesId);
            return dictionary;
        }

        /// <summary>
        /// Replaces the three string fields of one port row with the results of GetInterned; other
        /// fields are left as loaded.
        /// </summary>
        private static void InternalizeStrings(NetworkPortsNetworkPort networkPort)
        {
            networkPort.NameInGrafic = GetInterned(networkPort.NameInGrafic);
            networkPort.NetworkPortName = GetInterned(networkPort.NetworkPortName);
            networkPort.PlugTypeGroup = GetInterned(networkPort.PlugTypeGroup);
        }
    }
}
