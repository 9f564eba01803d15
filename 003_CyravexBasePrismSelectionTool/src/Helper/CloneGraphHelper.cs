/*
 * Strips a cloned solution graph of the elements and layout values it cannot carry over. Every
 * Network, Plug and Cable is removed from the graph. Each Device stays, but the X, Y, Visibility
 * and Placement values of its logical network, physical network and 24 V DC views are set to null.
 * The graph is changed in place and nothing is returned.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Graph;

namespace Cyravex.Base.Prism.SelectionTool.Helper
{
    public class CloneGraphHelper
    {
        /// <summary>
        /// During cloning of a graph the new graph can't reference the
        /// same references. So this methode sets all possible references to null.
        /// </summary>
        public static void RepairGraphAfterClone(ISolutionGraph clonedGraph)
        {
            // ToList takes a snapshot first, so removing elements does not change the sequence
            // being enumerated.
            foreach (var network in clonedGraph.GetIdentifiables<Network>().ToList())
            {
                clonedGraph.Remove(network);
            }
            foreach (var plug in clonedGraph.GetIdentifiables<Plug>().ToList())
            {
                clonedGraph.Remove(plug);
            }
            foreach (var cable in clonedGraph.GetIdentifiables<Cable>().ToList())
            {
                clonedGraph.Remove(cable);
            }
            // Devices stay in the graph; only their three layout property sets are cleared.
            foreach (var device in clonedGraph.GetIdentifiables<Device>().ToList())
            {
                {
                    device.LogicalNetworkProperties.X = null;
                    device.LogicalNetworkProperties.Y = null;
                    device.LogicalNetworkProperties.Visibility = null;
                    device.LogicalNetworkProperties.Placement = null;
                }
                {
                    device.PhysicalNetworkProperties.X = null;
                    device.PhysicalNetworkProperties.Y = null;
                    device.PhysicalNetworkProperties.Visibility = null;
                    device.PhysicalNetworkProperties.Placement = null;
                }
                {
                    device.Dc24VoltProperties.X = null;
                    device.Dc24VoltProperties.Y = null;
                    device.Dc24VoltProperties.Visibility = null;
                    device.Dc24VoltProperties.Placement = null;
                }
            }
        }
    }
}
