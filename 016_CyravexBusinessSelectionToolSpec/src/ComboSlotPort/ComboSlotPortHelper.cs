/*
 * Builds a port or slot name from the chain of slots between a start node and the device in the
 * solution graph. A breadth-first search supplies the slots. Each slot with naming data adds its
 * prefix, and the first slot with a fixed port name, or with a port-name list that covers the
 * port's Sort, completes the name. Otherwise a port's name ends with the port name the product
 * service lists for its article.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;
using Cyravex.Graph.Algorithms;
using Cyravex.ServiceLocation;

namespace Cyravex.Business.SelectionTool.Specific.ComboSlotPort
{
    public static class ComboSlotPortHelper
    {
        public static string GetPortName(IProductService productService, ISolutionGraph solutionGraph, Device device,
            Port port)
        {
            var slots = GetSlots(solutionGraph, device, port);
            return GetPortName(productService, slots, port);
        }

        /// <summary>
        /// Slot overload: no port is passed on, so PortNames lists are never used and the database
        /// lookup adds nothing. The name is the prefixes along the path plus the slot itself, up to
        /// the first fixed PortName.
        /// </summary>
        public static string GetPortName(IProductService productService, ISolutionGraph solutionGraph, Device device,
            Slot slot)
        {
            var slots = GetSlots(solutionGraph, device, slot);
            return GetPortName(productService, slots, null);
        }

        private static string GetPortName(IProductService productService, IEnumerable<Slot> slots, Port port)
        {
            var result = string.Empty;

            foreach (var slot in slots)
            {
                var slotInfo = productService.GetSlotInfo(slot.SlotTypeId);

                // A slot with no catalog info, or with no naming data at all, is skipped and adds
                // nothing to the prefix.
                if (slotInfo == null || (string.IsNullOrEmpty(slotInfo.PortPrefix) &&
                                         string.IsNullOrEmpty(slotInfo.PortName) &&
                                         !slotInfo.PortNames.Any()))
                {
                    continue;
                }

                result += slotInfo.PortPrefix + slotInfo.PortName;

                if (!string.IsNullOrEmpty(slotInfo.PortName))
                {
                    //this means that the port already has a name
                    return result;
                }

                // Example: with prefix "X1", PortNames ["P1","P2"] and Sort 1, the name is "X1P2".
                // With Sort 2, the Count check fails (2 < 3), so the loop moves on and "X1" stays
                // in the result.
                if (port == null || port.Sort == null || slotInfo.PortNames.Count() < port.Sort + 1)
                {
                    continue;
                }

                result += slotInfo.PortNames.ToArray()[(int)port.Sort];

                return result;
            }

            return result + GetPortNameFromDb(port);
        }

        private static string GetPortNameFromDb(Port port)
        {
            if (port == null)
            {
                return string.Empty;
            }

            var productService = ServiceLocator.Current.GetInstance<IProductService>();
            var solutionGraph = ServiceLocator.Current.GetInstance<ISolutionGraph>();

            var networkInterface = NetworkHelper.GetArticleForNetworkInterface(solutionGraph,
                port.NetworkInterface);

            var networkInterfaces = productService.GetNetworkInterfacesWithNetworkPorts(networkInterface.Mlfb);
            // The catalog interface must match on both Name and PositionInArticle; the static
            // Equals also handles a null position on either side.
            var mlfbNetworkInterface = networkInterfaces.Keys.FirstOrDefault(item => item.Name == port.NetworkInterface.Name
                                                                       && Equals(item.PositionInArticle,
                                                                              port.NetworkInterface.PositionInArticle));

            if (mlfbNetworkInterface == null)
            {
                return string.Empty;
            }

            // Within that interface the port is matched by Sort; a missing interface or port match
            // yields an empty suffix.
            var mlfbPort = networkInterfaces[mlfbNetworkInterface].FirstOrDefault(p => Equals(p.Sort, port.Sort));

            if (mlfbPort == null)
            {
                return string.Empty;
            }

            return mlfbPort.Name;
        }

        private static IEnumerable<Slot> GetSlots(ISolutionGraph solutionGraph, Device device, Port port)
        {
            // Searches incoming edges breadth-first from the network interface toward the device
            // and ignores self-loops. Only Slot nodes are kept, and the order is reversed so the
            // slots found last come first.
            return Search<IGraph, INode, IEdge>.BreathFirst
                .IncomingEdges(solutionGraph, port.NetworkInterface, device, AggregationType.None,
                    edge => edge.Source != edge.Target).OfType<Slot>().Reverse();
        }

        private static IEnumerable<Slot> GetSlots(ISolutionGraph solutionGraph, Device device, Slot slot)
        {
            var result = Search<IGraph, INode, IEdge>.BreathFirst
                .IncomingEdges(solutionGraph, slot.Source, device, AggregationType.None,
                    edge => edge.Source != edge.Target).OfType<Slot>().Reverse().ToList();

            result.Add(slot);

            return result;
        }
    }
}
