/*
 * Follows an incoming "IdentCommunication" connection in the solution graph from a device to the
 * device at its source. From there it finds the Mlfb of a reader article among that device's
 * children.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;
using System.Linq;

namespace Cyravex.Talnedor.Product.IdentConfigurator.Helper
{
    public static class IdentCommunicationHelper
    {
        public static Device GetConnectedDevice(ISolutionGraph globalSolutionGraph, IProductService productService, Device currentDevice)
        {
            // Only the first matching incoming connection is used, in whatever order the graph
            // returns them; with none, null is returned.
            var identCommunicationConnection = globalSolutionGraph.GetDirectIncomingConnections(currentDevice, conn => conn.ConnectionType == "IdentCommunication").FirstOrDefault();
            if (identCommunicationConnection == null)
            {
                return null;
            }
            var connectedDevice = globalSolutionGraph.GetIdentifiable<Device>(identCommunicationConnection.Source.Id);
            return connectedDevice;
        }

        public static string GetReaderMlfb(ISolutionGraph globalSolutionGraph, IProductService productService, Device currentDevice)
        {
            var connectedDevice = GetConnectedDevice(globalSolutionGraph, productService, currentDevice);
            if (connectedDevice == null)
            {
                return null;
            }
            // Returns null both when no device is connected and when none of its child articles
            // belongs to the "Reader" article group.
            return globalSolutionGraph.GetChildren<Article>(connectedDevice, false).FirstOrDefault(article => IsReader(productService, article))?.Mlfb;
        }

        private static bool IsReader(IProductService productService, Article article)
        {
            return productService.IsMemberOfArticleGroup(article.Mlfb, "Reader");
        }
    }
}
