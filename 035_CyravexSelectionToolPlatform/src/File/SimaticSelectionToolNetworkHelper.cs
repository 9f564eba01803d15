/*
 * Fills in each device's network interfaces from product catalog data, then removes placeholder
 * networks from the solution graph. For every article of every device, interfaces the catalog
 * lists are matched to existing ones; a match has its blank fields filled, and no match gets a new
 * interface with ports. A device with at least one article that has catalog interfaces is made
 * placeable and visible. Networks named "Dummy" are deleted only after all devices are handled.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Network = Cyravex.Business.SelectionTool.Model.Network;

namespace Cyravex.SelectionTool.Platform.File
{
    public class SimaticSelectionToolNetworkHelper
    {
        #region Public Methods

        public static IEnumerable<SimaticSelectionToolProtocol.ErrorTuple> Rectify(ISolutionGraph graph, IProductService productService)
        {
            var devices = graph.GetIdentifiables<Device>();
            return Rectify(graph, productService, devices);
        }

        #endregion

        #region Private Methods

        private static IEnumerable<SimaticSelectionToolProtocol.ErrorTuple> Rectify(ISolutionGraph graph,
                                                                                    IProductService productService, IEnumerable<Device> devices)
        {
            var errors = Enumerable.Empty<SimaticSelectionToolProtocol.ErrorTuple>();

            // The device list is copied first because the passes below add interfaces and ports to
            // the same graph being queried.
            foreach (var device in devices.ToList())
            {
                var rectified = SetNetworkInterfaces(graph, productService, device);
                if (rectified)
                {
                    device.LogicalNetworkProperties.Placement = true;
                    device.LogicalNetworkProperties.Visibility = true;
                }
            }

            // This runs after the device loop, so placeholder networks go once all interfaces
            // exist; ToList copies the matches before graph.Remove changes the graph.
            graph.GetIdentifiables<Network.Network>().Where(n => "Dummy" == n.Name).ToList().ForEach(graph.Remove);

            return errors;
        }

        private static bool SetNetworkInterfaces(ISolutionGraph graph, IProductService productService, Device device)
        {
            var articles = DeviceHelper.GetArticles<Article>(graph, device, false);
            var modified = false;

            // Every article is processed even after one reports interfaces; the device counts as
            // changed if any article did.
            foreach (var article in articles)
            {
                if (!SetNetworkInterfaces(graph, productService, article))
                {
                    continue;
                }
                modified = true;
            }

            return modified;
        }

        private static bool SetNetworkInterfaces(ISolutionGraph graph, IProductService productService, Article article)
        {
            var networkInterfacesWithPorts =
                productService.GetNetworkInterfacesWithNetworkPorts(article.Mlfb).ToList();
            var existingNetworkInterfaces = NetworkHelper.GetNetworkInterfaces(graph, article).ToList();

            // Catalog entries are matched to existing interfaces on both NetworkType and
            // PositionInArticle. For example, entries at positions 1 and 2 with an existing
            // interface only at 1 fill that one's blank fields and create a new interface for 2.
            foreach (var networkInterface in networkInterfacesWithPorts.Select(item => item.Key))
            {
                var existing = existingNetworkInterfaces.FirstOrDefault(
                    ni =>
                    ni.NetworkType == networkInterface.NetworkType &&
                    ni.PositionInArticle == networkInterface.PositionInArticle);

                if (null != existing)
                {
                    if (string.IsNullOrEmpty(existing.Name))
                    {
                        existing.Name = networkInterface.Name;
                    }
                    if (string.IsNullOrEmpty(existing.NetworkType))
                    {
                        existing.NetworkType = networkInterface.NetworkType;
                    }
                }
                else
                {
                    var newInterface = SolutionFactory.CreateNetworkInterface(networkInterface.Name,
                                                                              networkInterface.NetworkType,
                                                                              networkInterface.PositionInArticle, networkInterface.IsVirtual);
                    ArticleHelper.AddNetworkInterfaceAndPorts(graph, article, newInterface, null);
                }
            }

            // True whenever the catalog lists interfaces for the Mlfb, even if all of them already
            // existed complete; an empty catalog result leaves the article untouched and gives
            // false.
            return networkInterfacesWithPorts.Any();
        }

        #endregion
    }
}
