/*
 * Switches a network interface in the solution graph to a new network type and brings its ports in
 * line with it. Switching to "AsInterface" removes the interface's ports; any other valid type
 * keeps the ports and gives each of them the plug type group passed in. The interface, its device
 * and every port it had before the change are returned as facts, with a transaction context that
 * carries only the action text id.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Base.Prism.SelectionTool.Commands.Exceptions;
using Cyravex.Base.Prism.SelectionTool.Commands.Helpers;
using Cyravex.Transaction;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    /// <summary>
    /// Changes a given networkinterface to a network type. 
    /// </summary>
    public class ChangeNetworkInterfaceTypeCommand : BusinessCommand
    {
        #region Private Consts

        private const string ChangeNetworkInterfaceType = "SGA.ChangeNetworkInterfaceType";

        #endregion //Private Consts

        #region COMMAND PARAMETER

        public NetworkInterface NetworkInterface { get; set; }
        public string NewNetworkType { get; set; }
        public string PlugTypeForPorts { get; set; }

        protected override string CommandActionContext { get {   return ChangeNetworkInterfaceType; } }

        #endregion //COMMAND PARAMETER

        #region OVERRIDES

        protected override void ActionAfterTransactionContextAction()
        {
            // do nothing
        }

        protected override bool CanExecuteInternal(object parameter)
        {
            return true;
        }

        protected override bool CheckExecuteParameter()
        {
           // Bad input makes this return false rather than throw. The plug type is only checked
           // when the new type is not "AsInterface", because in that case the ports are removed
           // and PlugTypeForPorts is never used.
           return NetworkInterface != null && NetworkTypes.IsValidNetworkType(NewNetworkType)
               && (NewNetworkType == "AsInterface" || NetworkConstants.PlugType.IsValidPlugType(PlugTypeForPorts));
        }

        protected override CommandResult ExecuteInternal(object parameter)
        {
            NetworkInterface.NetworkType = NewNetworkType;

            // ToList takes a snapshot before any port is removed, so the removal below does not
            // change the list it is working through, and the removed ports still end up in the
            // facts.
            var existingPorts = NetworkHelper.GetPorts(SolutionGraph, NetworkInterface).ToList();

            if (NewNetworkType == "AsInterface")
            {
                RemovePortCommandHelper.RemovePorts(SolutionGraph, NetworkInterface, existingPorts);
            }
            else 
            {
                foreach (var port in existingPorts)
                    port.PlugTypeGroup = PlugTypeForPorts;
            }

            var device = NetworkHelper.GetDeviceForNetworkInterface(SolutionGraph, NetworkInterface);
               
            var facts = new List<object> { device, NetworkInterface };
            facts.AddRange(existingPorts);

            var transactionContext = new TransactionContext(ChangeNetworkInterfaceType);
            return new CommandResult { Facts = facts, TransactionContext = transactionContext };
        }

        #endregion //OVERRIDES
    }
}
