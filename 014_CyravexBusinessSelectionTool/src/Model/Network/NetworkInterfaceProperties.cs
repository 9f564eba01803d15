/*
 * Carries descriptive data for one network interface, such as its network type, master and slave
 * modes and its ports, fixed at construction except for VirtualInterface, which stays publicly
 * settable.
 */
using System.Collections.Generic;

namespace Cyravex.Business.SelectionTool.Model.Network
{
    public class NetworkInterfaceProperties
    {
        public int? Sort { get; private set; }
        public string NetworkType { get; private set; }
        public bool? RunningModeMaster { get; private set; }
        public bool? RunningModeSlave { get; private set; }
        public int? Slaves { get; private set; }
        public int? HwConfigSubSlot { get; private set; }
        public string NameInGrafic { get; private set; }
        public bool? VirtualInterface { get; set; }
        public List<PortProperties> Ports { get; private set; }

        public NetworkInterfaceProperties(int? sort, string networkType, bool? runningModeMaster,
            bool? runningModeSlave, int? slaves, int? hwConfigSubSlot, string nameInGrafic, bool? virtualInterface =  false, List<PortProperties> ports = null)
        {
            Sort = sort;
            NetworkType = networkType;
            RunningModeMaster = runningModeMaster;
            RunningModeSlave = runningModeSlave;
            Slaves = slaves;
            HwConfigSubSlot = hwConfigSubSlot;
            NameInGrafic = nameInGrafic;
            VirtualInterface = virtualInterface;
            // A null ports argument becomes a new empty list, so Ports is never null and callers
            // can enumerate or add to it without a check.
            Ports = ports ?? new List<PortProperties>();
        }
    }
}
