/*
 * Adds a network interface and its ports to an article in the solution graph, then reports the
 * device that owns the interface, the article and the interface as facts of a transaction. Callers
 * set Article and NetworkInterface before running it. CheckExecuteParameter refuses when either is
 * null, and CanExecuteInternal places no further condition.
 */
using System.Collections.Generic;
using Cyravex.Base.Prism.SelectionTool.Commands.Exceptions;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Transaction;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    public class AddNetworkInterfaceCommand : BusinessCommand
    {
        /// <summary>
        /// The same string is returned as CommandActionContext and used to name the
        /// TransactionContext built in ExecuteInternal.
        /// </summary>
        private const string AddNetworkInterface = "SGA.AddNetworkInterface";

        public Article Article { get; set; }

        protected override string CommandActionContext { 
            get
            {
                return AddNetworkInterface;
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
            return null != Article && null != NetworkInterface;
        }

        protected override CommandResult ExecuteInternal(object parameter)
        {
            // The interface is attached before the device lookup below, which gets the same graph
            // and interface. The final argument is passed as null.
            ArticleHelper.AddNetworkInterfaceAndPorts(SolutionGraph, Article, NetworkInterface, null);
            var device = NetworkHelper.GetDeviceForNetworkInterface(SolutionGraph, NetworkInterface);
            return new CommandResult
            {
                Facts = new List<object>() {device,Article,NetworkInterface},
                TransactionContext = new TransactionContext(AddNetworkInterface)
            };
        }


    }
}
