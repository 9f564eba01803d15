/*
 * Removes ports from a network interface. A null entry stands for one port that exists only as a
 * count in the interface's UndefinedPortsCount property, and each null lowers that count by one.
 * Non-null ports are removed from the solution graph.
 */
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Collections.Generic;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Helpers
{
    internal static class RemovePortCommandHelper
    {
        private static void RemoveOneUndefinedPort(NetworkInterface networkInterface)
        {
            var portUndefinedCount = networkInterface.Properties.GetKeyValueAsInt32("UndefinedPortsCount");
            portUndefinedCount += -1;
            // The count is clamped at zero: 0 would become -1 and is stored as 0, while 3 becomes
            // 2.
            if (portUndefinedCount < 0)
            {
                portUndefinedCount = 0;
            }
            networkInterface.SetProperty("UndefinedPortsCount", portUndefinedCount);
        }

        public static void RemovePorts(ISolutionGraph graph, NetworkInterface networkInterface, IEnumerable<Port> ports)
        {
            foreach (var port in ports)
            {
                if (port == null)
                {
                    RemoveOneUndefinedPort(networkInterface);
                }
                else
                {
                    graph.Remove(port);
                }
            }
        }
    }
}
