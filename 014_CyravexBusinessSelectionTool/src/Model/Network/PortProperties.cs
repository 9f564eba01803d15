/*
 * Plain holder for one port's description, from its interface id and sort position to its name,
 * plug type group and graphic name; the constructor takes non-nullable numbers, so both numeric
 * properties are set when built here.
 */
namespace Cyravex.Business.SelectionTool.Model.Network
{
    public class PortProperties
    {
        public int? NetworkInterfaceId { get; private set; }
        public int? NetworkPortSort { get; private set; }
        public string NetworkPortName { get; private set; }
        public string PlugTypeGroup { get; private set; }
        public string NameInGrafic { get; private set; }

        public PortProperties(int networkInterfaceId, int networkPortSort, string networkPortName,
            string plugTypeGroup, string nameInGrafic)
        {
            NetworkInterfaceId = networkInterfaceId;
            NetworkPortSort = networkPortSort;
            NetworkPortName = networkPortName;
            PlugTypeGroup = plugTypeGroup;
            NameInGrafic = nameInGrafic;
        }
    }
}
