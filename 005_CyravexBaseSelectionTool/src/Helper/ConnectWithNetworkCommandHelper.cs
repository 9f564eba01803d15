using System;
using Cyravex.Base.Locale;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.Base.SelectionTool.Helper
{
    /// <summary>
    /// Links device network interfaces to an existing or a new network while keeping each
    /// interface's address, subnet mask and running mode across the reset of its logical networking
    /// properties.
    /// </summary>
    public class ConnectWithNetworkCommandHelper
    {
        public static bool AreNetworksMixedWithEthernet(NetworkInterface leftInterface,
                                                        NetworkInterface rightInterface)
        {
            // True only for an Ethernet/Profinet pair in either order; two interfaces of the same
            // type, or any other pairing, give false.
            return leftInterface.NetworkType == "Ethernet" && rightInterface.NetworkType == "Profinet" ||
                   leftInterface.NetworkType == "Profinet" && rightInterface.NetworkType == "Ethernet";
        }

        /// <summary>
        /// Connects the specified left connection with the specified right connection.
        /// <para>
        /// The information about the created and adjusted network, and what interfaces where connected with that network, is returned.
        /// Whether a new network had to be created, or if an existing one was reused. If so - which one was reused is also referenced.
        /// </para>
        /// </summary>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <param name="productService">The product service.</param>
        /// <param name="localeAppComponent">The locale application component.</param>
        /// <param name="leftConnection">The left connection information. Might reference an existing network.</param>
        /// <param name="network">The network connection information. Might only be the network not yet persisted or might be a partial element when the left or right reference an existing network.</param>
        /// <param name="rightConnection">The right connection information. Might reference an existing network.</param>
        /// <returns>
        /// Tuple information that contains if a network was created, and the respective references of the connected interfaces and the network.</returns>
        public static Tuple<bool, NetworkInterface, Network, NetworkInterface> Connect(ISolutionGraph solutionGraph,
                                                                                 IProductService productService,
                                                                                 ILocaleAppComponent localeAppComponent,
                                                                                 LogicalConnectionMetaInfo leftConnection,
                                                                                 LogicalConnectionMetaInfo? network,
                                                                                 LogicalConnectionMetaInfo? rightConnection)
        {
            // retrieve possibly found network
            Network exisitingNetwork = NetworkHelper.GetNetwork(solutionGraph, leftConnection.NetworkInterface);
            
            // Without network data a new network is placed at Y = 20.0; otherwise the position
            // given with the network data is used.
            double newYPosition = network == null ? 20.0 :network.Value.YPosition;

            // With no right side only the left interface is connected, to the given network if one
            // is set, or else to a newly created one.
            if (rightConnection == null)
            {
                // when none is set, just connecting with the optional given one or a new one
                if (network?.Network == null)
                {
                    return ConnectedWithNewNetwork(solutionGraph, productService, localeAppComponent, leftConnection.NetworkInterface, null, newYPosition);
                }
                return ConnectedWithNetwork(solutionGraph, network.Value.Network, leftConnection.NetworkInterface);
            }

            // retrieve possibly found network
            Network rightExistingNetwork = NetworkHelper.GetNetwork(solutionGraph, rightConnection.Value.NetworkInterface);


            // Exactly one side already has a network: the other side's interface joins it, so no
            // new network is created.
            if (null != exisitingNetwork && null == rightExistingNetwork)
            {
                return ConnectedWithNetwork(solutionGraph, exisitingNetwork, rightConnection.Value.NetworkInterface);
            }
            if (null == exisitingNetwork && null != rightExistingNetwork)
            {
                return ConnectedWithNetwork(solutionGraph, rightExistingNetwork, leftConnection.NetworkInterface);
            }
            // Neither side has a network, so one new network is created and both interfaces are
            // connected to it.
            if (null == exisitingNetwork)
            {
                return ConnectedWithNewNetwork(solutionGraph, productService, localeAppComponent, leftConnection.NetworkInterface, rightConnection.Value.NetworkInterface, newYPosition);
            }
            // when both have a network, only the right is connected with the network of the left
            return ConnectedWithNetwork(solutionGraph, exisitingNetwork, rightConnection.Value.NetworkInterface, false);
        }

        /// <summary>
        /// Returns false as the first item and null as the fourth, because no network was created
        /// and only one interface was connected.
        /// </summary>
        private static Tuple<bool, NetworkInterface, Network, NetworkInterface> ConnectedWithNetwork(ISolutionGraph solutionGraph,
                                                                                               Network network,
                                                                                               NetworkInterface networkInterface,
                                                                                               bool onlyResetLogicalConnection = true)
        {  
            // By default the address, subnet mask and running mode are read before the reset and
            // written back afterwards, so that joining the network does not wipe them.
            if (onlyResetLogicalConnection)
            {
                object address = networkInterface.GetProperty("Address");
                object subnet = networkInterface.GetProperty("SubnetMask");
                object runningMode = networkInterface.GetProperty("RunningMode");

                NetworkHelper.ResetLogicalNetworkingProperties(solutionGraph, networkInterface);

                networkInterface.SetProperty("Address", address, true);
                networkInterface.SetProperty("SubnetMask", subnet, true);
                networkInterface.SetProperty("RunningMode", runningMode, true);
            } 
            else
            {
                // This path is taken only when both sides already have a network; the right
                // interface then loses its address settings when it moves to the left network.
                NetworkHelper.ResetLogicalNetworkingProperties(solutionGraph, networkInterface);
            }

            // The reset must come before this connect, otherwise it would clear the link that was
            // just made.
            NetworkHelper.Connect(solutionGraph, networkInterface, network);

            // provide the network again, since the extended methodes don't however - no connection on the other side is done, since the connected network exists already
            return new Tuple<bool, NetworkInterface, Network, NetworkInterface>(false, networkInterface, network, null);
        }

        /// <summary>
        /// Creates and names a network, adds it to the solution and connects one or both interfaces
        /// to it; the first item of the result is true.
        /// </summary>
        private static Tuple<bool, NetworkInterface, Network, NetworkInterface> ConnectedWithNewNetwork(ISolutionGraph solutionGraph,
                                                                                               IProductService productService,
                                                                                               ILocaleAppComponent localeAppComponent,
                                                                                               NetworkInterface leftInterface,
                                                                                               NetworkInterface rightInterface,
                                                                                               double yNetworkPosition)
        {
            // Values are saved before the reset and restored after it, so the interface keeps its
            // address settings on the new network.
            object address = leftInterface.GetProperty("Address");
            object subnet = leftInterface.GetProperty("SubnetMask");
            object runningMode = leftInterface.GetProperty("RunningMode");

            NetworkHelper.ResetLogicalNetworkingProperties(solutionGraph, leftInterface);

            leftInterface.SetProperty("Address", address, true);
            leftInterface.SetProperty("SubnetMask", subnet, true);
            leftInterface.SetProperty("RunningMode", runningMode, true);


            string mainNetworkType;

            // With one interface the network type follows that interface, e.g. "Profinet" is
            // turned into "Ethernet" below.
            if (rightInterface == null)
            {
                mainNetworkType = leftInterface.NetworkType;
            }
            else
            {
                address = rightInterface.GetProperty("Address");
                subnet = rightInterface.GetProperty("SubnetMask");
                runningMode = rightInterface.GetProperty("RunningMode");

                NetworkHelper.ResetLogicalNetworkingProperties(solutionGraph, rightInterface);

                rightInterface.SetProperty("Address", address, true);
                rightInterface.SetProperty("SubnetMask", subnet, true);
                rightInterface.SetProperty("RunningMode", runningMode, true);

                // An Ethernet/Profinet pair gets an Ethernet network; any other mismatch takes the
                // left interface's type.
                if (leftInterface.NetworkType != rightInterface.NetworkType &&
                    AreNetworksMixedWithEthernet(leftInterface, rightInterface))
                {
                    mainNetworkType = "Ethernet";
                }
                else
                {
                    mainNetworkType = leftInterface.NetworkType;
                }
            }

            // Profinet interfaces are always given an Ethernet network, never a Profinet one.
            if (mainNetworkType == "Profinet")
            {
                mainNetworkType = "Ethernet";
            }

            Solution solution = solutionGraph.GetSolution();
            var network = SolutionFactory.CreateNetwork(mainNetworkType);
            network.Name = SolutionProductHelper.CreateNetworkName(solutionGraph, productService, mainNetworkType, localeAppComponent.CurrentCulture);
            network.NetworkingPositionY = yNetworkPosition;

            // The network is added to the solution before the interfaces are connected, so it is
            // already part of the graph when the links are made.
            SolutionHelper.AddNetwork(solutionGraph, solution, network);

            NetworkHelper.Connect(solutionGraph, leftInterface, network);
            if (null != rightInterface)
            {
                NetworkHelper.Connect(solutionGraph, rightInterface, network);
            }

            return new Tuple<bool, NetworkInterface, Network, NetworkInterface>(true, leftInterface, network, rightInterface);
        }
    }
}
