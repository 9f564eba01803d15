/*
 * Creates and maintains IoLink links in the solution graph between a master module and a slave
 * device. A link has two parts: a business connection of type "IoLinkDevice" from the master to
 * the device that stores the port number, and the IoLink network interfaces of the master and
 * slave articles joined to a shared IoLink network. UpdateIoLinkAction compares the current
 * connection with the configurator's master and port options and returns the steps needed.
 * RemoveIoLink and CreateIoLinkConnection undo and build these links, and the helpers below them
 * do the graph work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;
using Cyravex.ServiceLocation;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;



namespace Cyravex.Talnedor.Product.IdentConfigurator.Common
{
    public static class ActionsHelper
    {
        /// <summary>
        /// Uses the connection type "IoLinkDevice", which is the type UpdateIoLinkAction filters
        /// incoming connections on, so connections created here are the ones it finds later. The
        /// port string is stored exactly as passed in.
        /// </summary>
        public static void CreateBusinessConnection(Module ioLinkMasterArticle, string ioLinkPort, Device ioLinkSlaveDevice, ISolutionGraph solutionGraph)
        {
            Connection ioLinkConnection = SolutionFactory.CreateConnection();

            ioLinkConnection.ConnectionType = "IoLinkDevice";
            ioLinkConnection.Properties.Add("IoLinkPortNumber", ioLinkPort);

            ConnectionHelper.Add(solutionGraph, ioLinkConnection, ioLinkMasterArticle, ioLinkSlaveDevice);
        }

        /// <summary>
        /// This is an iterator, so nothing runs until the result is enumerated, including the
        /// option lookups. Cases: with no connection, it creates one only if both the master and
        /// port options are set. If the master option is cleared, it removes the link. If the
        /// master is the same, a cleared port removes the link and a changed port is rewritten in
        /// place. If the master differs, it removes the link and then creates a new one.
        /// </summary>
        public static IEnumerable<Action> UpdateIoLinkAction(IGraph model, ISolutionGraph solutionGraph,
            Device device, IProductService productService)
        {
            var ioLinkConnection = ConnectionHelper.GetDirectIncomingConnections(solutionGraph, device, conn => conn.ConnectionType == "IoLinkDevice").FirstOrDefault();

            var ioLinkMasterOption = CommonStructureHelper.GetIdentCommunicationDeviceOption(model);
            var readerOption = RfidStructureHelper.GetReaderMlfbOption(model);
            var ioLinkPortOption = CommonStructureHelper.GetIoLinkPortOption(model);

            if (ioLinkConnection == null)
            {
                if (!ioLinkMasterOption.HasValue || !ioLinkPortOption.HasValue)
                {
                    yield break;
                }

                yield return () => CreateIoLinkConnection(solutionGraph, ioLinkMasterOption, device, ioLinkPortOption, productService);
            }
            else if (!ioLinkMasterOption.HasValue)
            {
                yield return () => RemoveIoLink(solutionGraph, ioLinkConnection, device, readerOption);
            }
            else if (ioLinkConnection.Source.Id == ioLinkMasterOption.Value)
            {
                if (!ioLinkPortOption.HasValue)
                {
                    yield return () => RemoveIoLink(solutionGraph, ioLinkConnection, device, readerOption);
                }
                else if (GraphPropertiesHelper.GetStringPropery(ioLinkConnection, "IoLinkPortNumber") != (Convert.ToInt32(ioLinkPortOption.Value) - 1).ToString())
                {
                    // This rewrite runs at once during enumeration instead of as a returned
                    // action, so the caller gets nothing to execute for a port change.
                    ioLinkConnection.Properties["IoLinkPortNumber"] = (Convert.ToInt32(ioLinkPortOption.Value) - 1).ToString();
                }
            }
            else
            {
                // The old link is removed first, so the reader's IoLink interface is disconnected
                // before CreateIoLinkConnection connects the slave article to the new master's
                // network.
                yield return () => RemoveIoLink(solutionGraph, ioLinkConnection, device, readerOption);
                yield return () => CreateIoLinkConnection(solutionGraph, ioLinkMasterOption, device, ioLinkPortOption, productService);
            }
        }

        public static void CreateIoLinkConnection(ISolutionGraph solutionGraph, UserSelectionConfiguratorOptionalString ioLinkMasterOption,
           Device device, UserSelectionConfiguratorOptionalString ioLinkPortOption, IProductService productService)
        {
            var masterArticle = solutionGraph.GetIdentifiable<Module>(ioLinkMasterOption.Value);
            // The slave article is the first article of the device that the product service puts
            // in device type "IoLink", not the article matched by the reader option.
            var ioLinkSlaveArticle = solutionGraph.GetArticles(device).FirstOrDefault(article => productService.IsMemberOfDeviceType(article.Mlfb, "IoLink"));
            var ioLinkPort = (Convert.ToInt32(ioLinkPortOption.Value) - 1).ToString();

            CreateIoLinkSlaveMasterConnection(solutionGraph, device, ioLinkPort, productService, masterArticle, ioLinkSlaveArticle);
        }
        /// <summary>
        /// Reuses the master's existing IoLink network if it has one, and otherwise creates a new
        /// network in the solution. The master joins the network without a running mode change,
        /// while the slave's interface gets RunningMode "IoLinkDevice".
        /// </summary>
        public static void CreateIoLinkSlaveMasterConnection(ISolutionGraph solutionGraph, Device device, string ioLinkPort, IProductService productService,
            Module ioLinkMaster, Article ioLinkSlave)
        {
            var masterNetwork = NetworkHelper.GetNetworks(solutionGraph, ioLinkMaster).FirstOrDefault(network => network.NetworkType == "IoLink")
                ?? CreateMasterNetwork(solutionGraph, productService);
            
            ActionsHelper.CreateBusinessConnection(ioLinkMaster, ioLinkPort, device, solutionGraph);
            ActionsHelper.ConnectArticleToMasterNetwork(ioLinkMaster, false, solutionGraph, masterNetwork);
            ActionsHelper.ConnectArticleToMasterNetwork(ioLinkSlave, true, solutionGraph, masterNetwork);
        }
        public static Network CreateMasterNetwork(ISolutionGraph solutionGraph, IProductService productService)
        {
            var ioLinkMasterNetwork = SolutionFactory.CreateNetwork("IoLink");
            // The names of all IoLink networks in the solution are collected, not only those of
            // this master, so the new name is checked against every one of them.
            var networkName = CreateIoLinkUniqueName(NetworkHelper.GetNetworks(solutionGraph, "IoLink").Select(item => item.Name), productService);
            ioLinkMasterNetwork.Name = networkName;
            SolutionHelper.AddNetwork(solutionGraph, solutionGraph.GetSolution(), ioLinkMasterNetwork);
            return ioLinkMasterNetwork;
        }
        public static string CreateIoLinkUniqueName(IEnumerable<string> existingNames, IProductService productService)
        {
            var localeApp = ServiceLocator.Current.GetInstance<ILocaleAppComponent>();
            // The base name is the product service's text for "IoLink" in the current UI culture,
            // combined by NameHelper using the "{0}_{1}" pattern.
            return NameHelper.CreateUniqueName(productService.GetText("IoLink", localeApp.CurrentCulture), "{0}_{1}", existingNames, true);
        }
        /// <summary>
        /// Looks up the device's article whose Mlfb equals the given one and disconnects its first
        /// IoLink interface. If there is no such interface, it does nothing.
        /// </summary>
        public static void DisconnectNetworkInterface(ISolutionGraph solutionGraph, Device device, string mlfb)
        {
            var article = solutionGraph.GetArticles(device).FirstOrDefault(item => item.Mlfb == mlfb);
            var interfaces = NetworkHelper.GetNetworkInterfaces(solutionGraph, article).FirstOrDefault(item => item.NetworkType == "IoLink");
            if (interfaces != null)
            {
                NetworkHelper.Disconnect(solutionGraph, interfaces);
            }
        }
        public static void RemoveIoLink(ISolutionGraph solutionGraph, Connection ioLinkConnection, Device device, UserSelectionConfiguratorOptionalString readerOption)
        {
            // The business connection is removed before the reader article's interface is detached
            // from the network.
            solutionGraph.Remove(ioLinkConnection);
            DisconnectNetworkInterface(solutionGraph, device, readerOption.Value);
        }
        /// <summary>
        /// Returns silently when the article has no IoLink interface. A non-null slotPosition is
        /// written to the interface Address before connecting. Otherwise both paths are the same:
        /// only slaves get RunningMode "IoLinkDevice". The callers in this class never pass
        /// slotPosition.
        /// </summary>
        public static void ConnectArticleToMasterNetwork(Article article, bool isSlave, ISolutionGraph solutionGraph, Network masterNetwork, string slotPosition = null)
        {
            var ioLinkSlaveInterface = NetworkHelper.GetNetworkInterfaces(solutionGraph, article).FirstOrDefault(networkInterface => networkInterface.NetworkType == "IoLink");

            if (ioLinkSlaveInterface == null)
            {
                return;
            }
            
            if (slotPosition != null)
            {
                ioLinkSlaveInterface.Address = slotPosition;
                if (isSlave)
                {
                    ioLinkSlaveInterface.RunningMode = "IoLinkDevice";
                }
                NetworkHelper.Connect(solutionGraph, ioLinkSlaveInterface, masterNetwork);
                return;
            }
            if (isSlave)
            {
                ioLinkSlaveInterface.RunningMode = "IoLinkDevice";
            }
            NetworkHelper.Connect(solutionGraph, ioLinkSlaveInterface, masterNetwork);
        }
    }
}
