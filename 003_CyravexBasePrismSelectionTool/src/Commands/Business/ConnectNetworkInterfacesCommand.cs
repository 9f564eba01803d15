using System.Collections.Generic;
using System.Linq;

using Cyravex.Base.Prism.SelectionTool.Commands.Exceptions;
using static Cyravex.Business.GlobalConstants;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Transaction;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    /// <summary>
    /// Command to connect <see cref="NetworkInterface"/>s to a <see cref="Network"/>.
    /// </summary>
    public class ConnectNetworkInterfacesCommand : BusinessCommand
    {
        public readonly IList<NetworkInterface> NetworkInterfaces = new List<NetworkInterface>();
        public const string ConnectWithNetwork = "SGA.Networking.ConnectWithNetwork";

        protected override string CommandActionContext => "Connect NetworkInterfaces";

        /// <summary>
        /// Gets or sets the network.
        /// </summary>
        public Network Network { get; set; }

        /// <summary>
        /// Nothing to do since the execution did not create any changes.
        /// </summary>
        protected override void ActionAfterTransactionContextAction()
        {
            //Since the execution did not create any changes, there is nothing to do.
        }

        /// <summary>
        /// Determines whether this instance can execute in its current state.
        /// </summary>
        /// <param name="parameter">Additional parameter for the execute process.</param>
        /// <returns><c>True</c> if the command can be executed, otherwise <c>False</c>.</returns>
        protected override bool CanExecuteInternal(object parameter)
        {
            return CheckExecuteParameter();
        }

        /// <summary>
        /// Checks the parameters.
        /// </summary>
        /// <returns><c>True</c> if the parameters are correct, otherwise an <see cref="CommandException"/> will be thrown.</returns>
        /// <exception cref="CommandException">Will be thrown id some parameters are invalid or missing.</exception>
        protected override bool CheckExecuteParameter()
        {
            // Runs first so mixed interface types throw even when no network is given.
            string networkType = GetNetworkType();

            if (null == Network)
            {
                // Without a target network one is created at execution, so any interface is
                // enough.
                return NetworkInterfaces.Any();
            }

            if (networkType != Network.NetworkType)
            {
                throw new CommandException("NetworkType of NetworkInterfaces is not compatible with Network.");
            }

            // Executable only if at least one interface is not yet on the network.
            return NetworkInterfaces.Except(NetworkHelper.GetConnectedNetworkInterfaces(SolutionGraph, Network)).Any();
        }

        /// <summary>
        /// Executes the action.
        /// </summary>
        /// <param name="parameter">Not in use.</param>
        /// <returns>The result of the execution.</returns>
        /// <exception cref="CommandException">The network type of network interfaces is not compatible with the network type of network.</exception>
        protected override CommandResult ExecuteInternal(object parameter)
        {
            // When Network is null, a new network is added to the solution here.
            Network network = GetOrCreateNetwork();

            try
            {
                var connectedNetworkInterfaces = NetworkHelper.GetConnectedNetworkInterfaces(SolutionGraph, network);

                // Already connected interfaces are skipped, so running twice makes no change.
                foreach (var networkInterface in NetworkInterfaces.Except(connectedNetworkInterfaces))
                {
                    Network otherNetwork = NetworkHelper.GetNetwork(SolutionGraph, networkInterface);
                    if (null != otherNetwork)
                    {
                        // An interface sits on one network only, so it leaves its old one before
                        // joining.
                        NetworkHelper.Disconnect(SolutionGraph, networkInterface, otherNetwork);
                    }
                    NetworkHelper.Connect(SolutionGraph, networkInterface, network);
                }

                var transactionContext = new TransactionContext(CommandActionContext);

                var facts = NetworkInterfaces.OfType<object>().ToList();
                facts.Add(network);
                return new CommandResult()
                {
                    TransactionContext = transactionContext,
                    Facts = facts
                };
            }
            finally
            {
                // Recording statistics in finally logs the attempt even when connecting throws.
                var eventParameters = new Dictionary<string, string>
                {
                    {"ConnectionType", network.NetworkType}
                };

                StatisticsService.RecordAsync(StatisticsEventIds.AddConnection, eventParameters, TextAppComponent.CurrentCulture.TwoLetterISOLanguageName);
            }
        }

        private string GetNetworkType()
        {
            List<string> networkTypes = NetworkInterfaces.Select(GetNetworkType).Distinct().ToList();
            if (networkTypes.Count > 1)
            {
                throw new CommandException("NetworkTypes of NetworkInterfaces are not compatible.");
            }

            // With no interfaces the type is null.
            return networkTypes.FirstOrDefault();
        }

        private static string GetNetworkType(NetworkInterface networkInterface)
        {
            // Profinet interfaces count as Ethernet, so they can share an Ethernet network with
            // plain Ethernet interfaces.
            return networkInterface.NetworkType == "Profinet" ? "Ethernet" : networkInterface.NetworkType;
        }

        /// <summary>
        /// Gets or creates a network for connecting networkInterfaces.
        /// </summary>
        /// <returns>The existing or created network.</returns>
        private Network GetOrCreateNetwork()
        {
            if (null != Network)
            {
                return Network;
            }
            
            string networkType = GetNetworkType();

            var network = SolutionFactory.CreateNetwork(networkType);
            network.Name = SolutionProductHelper.CreateNetworkName(SolutionGraph, ProductService, networkType, LocaleAppComponent.CurrentCulture);
            SolutionHelper.AddNetwork(SolutionGraph, SolutionGraph.GetSolution(), network);
            return network;
        }
    }
}
