namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    using System.Collections.Generic;
    using System.Linq;

    using Exceptions;

    using Cyravex.Business.SelectionTool.Messages;
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Business.SelectionTool.Model.Network;
    using Cyravex.Transaction;

    /// <summary>
    /// Disconnect NetworkInterface
    /// </summary>
    /// <seealso cref="Cyravex.Base.Prism.SelectionTool.Commands.Business.BusinessCommand"/>
    public class DisconnectNetworkInterfaceCommand : BusinessCommand
    {
        #region Constants and Fields

        private const string SgaNetworkingDiconnectnetworkport = "SGA.Networking.DiconnectNetworkPort";
        private IList<NetworkInterface> _networkInterfaces;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the action context.
        /// </summary>
        /// <value>
        /// The action context.
        /// </value>
        protected override string CommandActionContext => SgaNetworkingDiconnectnetworkport;

        /// <summary>
        /// Gets the network interfaces.
        /// </summary>
        /// <value>The network interfaces.</value>
        public IList<NetworkInterface> NetworkInterfaces
        {
            get
            {
                return this._networkInterfaces ?? (this._networkInterfaces = new List<NetworkInterface>());
            }
        }

        #endregion

        /// <summary>
        /// Action after the transaction context
        /// </summary>
        protected override void ActionAfterTransactionContextAction()
        {
        }

        /// <summary>
        /// Determines whether this instance can execute internal the specified parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>
        /// Determine whether the command can execute.
        /// </returns>
        protected override bool CanExecuteInternal(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Checks the execute parameter.
        /// </summary>
        /// <returns>
        /// Check command relevant parameters.
        /// </returns>
        protected override bool CheckExecuteParameter()
        {
            if (!this.NetworkInterfaces.Any())
            {
                throw new CommandException("network ports not set as command property");
            }

            return true;
        }

        /// <summary>
        /// Executes the internal command.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>
        /// The execution result of the command.
        /// </returns>
        protected override CommandResult ExecuteInternal(object parameter)
        {
            var changedIdentifiables = new List<IIdentifiable<string>>();

            foreach (var networkInterface in this.NetworkInterfaces)
            {
                // The network is read before Disconnect, because afterwards the interface would no
                // longer lead to it.
                var network = this.SolutionGraph.GetNetwork(networkInterface);

                // The owning device is added even when it is null or already in the list, so
                // duplicates are possible when several interfaces share a device.
                changedIdentifiables.Add(this.SolutionGraph.GetDeviceForNetworkInterface(networkInterface));

                this.SolutionGraph.Disconnect(networkInterface);
                
                if (null != network)
                {
                    changedIdentifiables.Add(network);
                }
            }

            // The connected message is the undo side and the disconnected message is the redo
            // side; both carry the same interface list.
            var context =
                new TransactionContext(
                    SgaNetworkingDiconnectnetworkport,
                    new NetworkInterfaceConnectedMessage(this, this.NetworkInterfaces),
                    new NetworkInterfaceDisconnectedMessage(this, this.NetworkInterfaces));

            return new CommandResult { Facts = changedIdentifiables, TransactionContext = context };
        }
    }
}
