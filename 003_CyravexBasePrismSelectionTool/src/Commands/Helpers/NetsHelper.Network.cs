/*
 * Connects two network interfaces through ConnectWithNetworkCommandHelper.Connect and returns the
 * network it produces. Each interface gets its own link meta info, and a third meta info for the
 * link itself is passed between them. When neither interface already belongs to a network, the
 * device placement service is first asked for a Y position for the new logical network.
 */
using Cyravex.Base.Locale;
using Cyravex.Base.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ServiceLocation;
using System.Collections.Generic;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Helpers
{
    public static partial class NetsHelper
    {
        private static Network ConnectWithNetwork(
            NetworkInterface interface1,
            NetworkInterface interface2,
            ISolutionGraph solutionGraph,
            IProductService productService,
            ILocaleAppComponent localeAppComponent)
        {
            var linkMetaInfo1 = new LogicalConnectionMetaInfo() {NetworkInterface = interface1 };
            var linkMetaInfo2 = new LogicalConnectionMetaInfo() { NetworkInterface = interface2 };
            // Stays empty unless both interfaces are unconnected; in that case only its YPosition
            // is set below.
            var linkMetaInfo = new LogicalConnectionMetaInfo();

            var network1 = NetworkHelper.GetNetwork(solutionGraph, interface1);
            var network2 = NetworkHelper.GetNetwork(solutionGraph, interface2);

            if (network1 == null && network2 == null)
            {
                var ifaces = new List<NetworkInterface>() { interface1, interface2 };
                var devicePlacementService = ServiceLocator.Current.GetInstance<INetworkDevicePlacementService>();
                linkMetaInfo.YPosition = devicePlacementService.FindYPositionForNewLogicalNetwork(solutionGraph, ifaces);
            }

            // Only the third item of Connect's result, the network, is kept; the other items are
            // dropped.
            var network = ConnectWithNetworkCommandHelper.Connect(
                solutionGraph,
                productService,
                localeAppComponent,
                linkMetaInfo1,
                linkMetaInfo,
                linkMetaInfo2
            ).Item3;

            return network;
        }
    }
}
