using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;

namespace Cyravex.Talnedor.Product.NetworkConfigurator2.Core
{
    /// <summary>
    /// Decides which elements of the network views are greyed out while an interface or a port is
    /// selected: those that cannot be connected to it.
    /// </summary>
    public static class NetworkCompatibilityHelper
    {
        /// <summary>
        /// A network can take an interface of its own type; an Ethernet network also takes a
        /// Profinet interface.
        /// </summary>
        public static bool IsCompatible(string networkType, string networkInterfaceType)
        {
            return NetworkTypes.IsNetworkWithNetworkInterfaceCompatible(networkType, networkInterfaceType);
        }

        /// <summary>
        /// Two interfaces can share a network when the network type of one of them takes the other.
        /// </summary>
        public static bool IsInactive(NetworkInterface networkInterface, NetworkInterface selected)
        {
            return !IsCompatible(networkInterface.NetworkType, selected.NetworkType) && !IsCompatible(selected.NetworkType, networkInterface.NetworkType);
        }

        /// <summary>
        /// Two ports can be cabled when their interfaces can share a network and their plugs are of
        /// the same group.
        /// </summary>
        public static bool IsInactive(Port port, Port selected)
        {
            return IsInactive(port.NetworkInterface, selected.NetworkInterface) || port.PlugTypeGroup != selected.PlugTypeGroup;
        }

        /// <summary>
        /// A device is greyed out when none of its interfaces of the view's network types stays
        /// active.
        /// </summary>
        public static bool IsInactive(ISolutionGraph graph, Device device, NetworkInterface selected,
            ICollection<NetworkInterface> inactiveNetworkInterfaces, ISet<string> networkTypes)
        {
            return graph.GetNetworkInterfaces(device)
                        .Where(n => networkTypes.Contains(n.NetworkType))
                        .All(inactiveNetworkInterfaces.Contains);
        }

        /// <summary>
        /// A device is greyed out when none of the ports of its interfaces of the view's network
        /// types stays active.
        /// </summary>
        public static bool IsInactive(ISolutionGraph graph, Device device, Port selected, ICollection<Port> inactivePorts,
            ISet<string> networkTypes)
        {
            return graph.GetNetworkInterfaces(device)
                        .Where(n => networkTypes.Contains(n.NetworkType))
                        .SelectMany(n => graph.GetPorts(n))
                        .All(inactivePorts.Contains);
        }
    }
}
