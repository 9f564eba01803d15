/*
 * Reconciles the network interfaces attached to each device's articles in a solution graph. The
 * public entry point collects every device and passes it to the private overload, which picks a
 * strategy per device by its device family. For "Ipc" devices the existing interfaces are only
 * renumbered within each network type. For all other devices the interfaces are matched against
 * the product service's definitions for the article's Mlfb, and interfaces are deleted, updated or
 * created in the graph as needed.
 */
using System.Collections.Generic;
using System.Linq;
using static Cyravex.SelectionTool.Platform.File.SimaticSelectionToolProtocol;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.SelectionTool.Platform.File
{
    public class TiaFileNetworkHelper
    {
        /// <summary>
        /// Korrigiert die Netzwerkschnittstellen der Artikel innerhalb der Lösung
        /// </summary>
        [System.Obsolete("TiaFileSolutionGraphRepairHelper.InvestigateSolutionGraph() verwenden")]
        public static IEnumerable<ErrorTuple> Rectify(ISolutionGraph graph, IProductService productService)
        {
            var devices = graph.GetIdentifiables<Device>();
            return Rectify(graph, productService, devices);
        }

        private static IEnumerable<ErrorTuple> Rectify(ISolutionGraph graph, IProductService productService,
            IEnumerable<Device> devices)
        {
            IEnumerable<ErrorTuple> errors = Enumerable.Empty<ErrorTuple>();
            // Materializes the device sequence first, because the loop body removes and adds graph
            // elements while it runs.
            foreach (Device device in devices.ToList())
            {
                var articles = DeviceHelper.GetArticles<Article>(graph, device, false);

                // The family lookup is done once per device, and all of that device's articles
                // then use the same strategy.
                var isIpc = "Ipc" == productService.GetDeviceFamily(device.DeviceTypeId).Name;

                foreach (Article article in articles)
                {
                    if (isIpc)
                        SetIpcNetworkInterfaces(graph, article);
                    else
                        SetNetworkInterfaces(graph, productService, article);
                }
            }
            return errors;
        }

        private static bool SetNetworkInterfaces(ISolutionGraph graph, IProductService productService,
            Article article)
        {
            var networkInterfaceDefinitions =
                productService.GetNetworkInterfacesWithNetworkPorts(article.Mlfb)
                        .Select(pair => pair.Key)
                        .ToList();
            var networkInterfaces = ArticleHelper.GetDirectNetworkInterfaces(graph, article)
                .OrderBy(ni => ni.PositionInArticle).ThenBy(ni => ni.Name).ToList();
            // With no catalog definitions for this Mlfb, every direct interface is removed and the
            // article is left without any.
            if (!networkInterfaceDefinitions.Any())
            {
                // in diesem Fall -> alle vorhandenen Schnittstellen löschen
                foreach (NetworkInterface networkInterface in networkInterfaces)
                    NetworkHelper.RemoveNetworkInterface(graph, networkInterface);
                return false;
            }

            // alle zusätzlichen löschen
            foreach (NetworkInterface networkInterface in
                networkInterfaces.Where(ni => -1 == ni.PositionInArticle).ToList()
                )
                NetworkHelper.RemoveNetworkInterface(graph, networkInterface);
            // The removed interfaces are also dropped from the local list so the pairing below
            // cannot reuse them.
            networkInterfaces.RemoveAll(ni => -1 == ni.PositionInArticle);

            // Netzwerkports von vorhandenen Schnittstellen anpassen
            foreach (var keyValuePair in networkInterfaceDefinitions.GroupBy(ni => ni.NetworkType))
            {
                var networkType = keyValuePair.Key;
                // Existing interfaces of this type are consumed in order of position and then
                // name, one per definition. If there are more existing interfaces than
                // definitions, the surplus ones stay untouched.
                var existingNetworkInterfacesEnum = networkInterfaces.Where(ni => ni.NetworkType == networkType).GetEnumerator();
                foreach (var networkInterfaceDefinition in keyValuePair)
                {
                    NetworkInterface existingNetworkInterface = null;
                    if (existingNetworkInterfacesEnum.MoveNext())
                        existingNetworkInterface = existingNetworkInterfacesEnum.Current;
                    // Example: for two Ethernet definitions and one existing Ethernet interface,
                    // the first definition updates that interface and the second one creates a new
                    // interface.
                    if (null == existingNetworkInterface)
                    {
                        var newNetworkInterface = SolutionFactory.CreateNetworkInterface(networkInterfaceDefinition.Name,
                            networkInterfaceDefinition.NetworkType, networkInterfaceDefinition.PositionInArticle,
                            networkInterfaceDefinition.IsVirtual);
                        // The new interface and its ports are attached to the article inside the
                        // graph.
                        ArticleHelper.AddNetworkInterfaceAndPorts(graph, article, newNetworkInterface, null);
                    }
                    else
                    {
                        existingNetworkInterface.Name = networkInterfaceDefinition.Name;
                        existingNetworkInterface.NetworkType = networkInterfaceDefinition.NetworkType;
                        existingNetworkInterface.PositionInArticle = networkInterfaceDefinition.PositionInArticle;
                    }
                }
            }

            return networkInterfaceDefinitions.Any();
        }

        private static void SetIpcNetworkInterfaces(ISolutionGraph graph, Article article)
        {
            var networkInterfaces = ArticleHelper.GetDirectNetworkInterfaces(graph, article).OrderBy(ni => ni.PositionInArticle)
                            .ThenBy(ni => ni.Name);

            foreach (var networkInterfaceGroup in networkInterfaces.GroupBy(ni => ni.NetworkType))
            {
                // Numbering starts at the group's highest position. For positions -1 and -1 the
                // start becomes 0, so the interfaces get 0 and 1. For positions -1 and 2 the start
                // is 2, so they get 2 and 3.
                int? i = networkInterfaceGroup.Max(ni => ni.PositionInArticle);
                // wenn noch keine Position zugewiesen wurde, dann first come first serve.
                if (-1 == i)
                    i = 0;
                foreach (NetworkInterface networkInterface in networkInterfaceGroup)
                {
                    networkInterface.Name = networkInterface.Name;
                    // Positions follow the name-based order inside the group, and each interface
                    // takes the next value.
                    networkInterface.PositionInArticle = i++;
                }
            }
        }
    }
}
