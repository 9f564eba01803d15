using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;

namespace Cyravex.Base.Prism.SelectionTool.Helper
{
    /// <summary>
    /// Places a new horizontal line (network or transmission medium) below the elements it connects,
    /// clear of the lines of the same kind already placed.
    /// </summary>
    internal static class NetworkLayoutCalculationHelper
    {
        /// <summary>
        /// A network distance below the lowest of the interfaces, moved further down while another network
        /// lies closer than a network distance.
        /// </summary>
        public static double FindNetworkYPosition(ISolutionGraph graph, IEnumerable<NetworkInterface> networkInterfaces,
            Func<object, double> getAbsolutXPosition, Func<object, double> getAbsolutYPosition)
        {
            var lowestBottom = networkInterfaces.Max(networkInterface => getAbsolutYPosition(networkInterface) + LayoutConstants.NetworkInterface.DefaultHeight);
            var takenPositions = graph.GetIdentifiables<Network>().Select(network => getAbsolutYPosition(network)).ToList();
            return FindFreeYPosition(lowestBottom + LayoutConstants.Network.Distance, takenPositions);
        }

        /// <summary>
        /// A network distance below the lowest of the ports, moved further down while another transmission
        /// medium lies closer than a network distance.
        /// </summary>
        public static double FindTransmissionMediumYPosition(ISolutionGraph graph, IEnumerable<Port> ports,
            Func<object, double> getAbsolutXPosition, Func<object, double> getAbsolutYPosition)
        {
            var lowestBottom = ports.Max(port => getAbsolutYPosition(port) + LayoutConstants.NetworkInterface.DefaultHeight);
            var takenPositions = graph.GetIdentifiables<Identifiable>().OfType<ITransmissionMedium>().Select(medium => getAbsolutYPosition(medium)).ToList();
            return FindFreeYPosition(lowestBottom + LayoutConstants.Network.Distance, takenPositions);
        }

        private static double FindFreeYPosition(double yPosition, IList<double> takenPositions)
        {
            while (takenPositions.Any(taken => Math.Abs(taken - yPosition) < LayoutConstants.Network.Distance))
            {
                yPosition += LayoutConstants.Network.Distance;
            }

            return yPosition;
        }
    }
}
