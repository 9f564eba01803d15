/*
 * Removes one network interface from the solution graph and reports its device and the interface
 * as facts. CheckExecuteParameter requires NetworkInterface to be set, and the transaction records
 * only its action name, with no undo or redo message.
 */
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Transaction;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    public class RemoveNetworkInterfaceCommand : BusinessCommand
    {
        private const string RemoveNetworkInterface = "SGA.RemoveNetworkInterface";

        protected override string CommandActionContext
        {
            get
            {
                return RemoveNetworkInterface;
            }
        }

        public NetworkInterface NetworkInterface { get; set; }

        protected override void ActionAfterTransactionContextAction()
        {
        }

        protected override bool CanExecuteInternal(object parameter)
        {
            return true;
        }

        protected override bool CheckExecuteParameter()
        {
            return NetworkInterface != null;
        }

        protected override CommandResult ExecuteInternal(object parameter)
        {
            // The owning device is found before the interface is removed from the graph.
            Device device = NetworkHelper.GetDeviceForNetworkInterface(SolutionGraph, NetworkInterface);
            SolutionGraph.Remove(NetworkInterface);

            return new CommandResult { Facts = new List<object> { device, NetworkInterface }, TransactionContext = new TransactionContext(RemoveNetworkInterface, null, null) };
        }
    }
}
