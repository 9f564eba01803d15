/*
 * Business command that reconnects either or both ends of a network connection and can also update
 * the cable between them. Each connection that is set has its connector rebuilt with new physical
 * connections and replaced on its port. When a cable pair is set, the new cable's Mlfb and Length
 * are copied onto the old cable object. Ports and the changed old cable become facts and go into
 * one reconnect message, used on both sides of the transaction context. Parameter checking
 * requires the NetworkArticle container and, when Cable is set, cables as both old and new media.
 */
using System;
using System.Collections.Generic;
using Cyravex.Base.Prism.SelectionTool.Commands.Exceptions;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Transaction;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    public class ReconnectWithCableCommand : BusinessCommand
    {
        private const string ConnectWithCable = "SGA.Networking.ReconnectWithCable";

        /// <summary>
        /// Optional; when it has no value, only the connectors are reconnected and no cable is
        /// changed.
        /// </summary>
        public ConnectWithCableCommand.PhysicalConnectionMetaInfo? Cable { get; set; }

        protected override string CommandActionContext
        {
            get { return ConnectWithCable; }
        }

        /// <summary>
        /// Each side is optional; a side without a value is skipped and adds no fact.
        /// </summary>
        public ConnectWithCableCommand.PhysicalConnectionMetaInfo? LeftConnection { get; set; }
        public ConnectWithCableCommand.PhysicalConnectionMetaInfo? RightConnection { get; set; }

        protected override void ActionAfterTransactionContextAction()
        {
        }

        protected override bool CanExecuteInternal(object parameter)
        {
            return true;
        }

        protected override bool CheckExecuteParameter()
        {
            // The same NetworkArticle container lookup is repeated in ExecuteInternal.
            var articleContainer = SolutionHelper.GetArticleContainer(SolutionGraph, "NetworkArticle");
            if (null == articleContainer)
            {
                throw new CommandException("article container is null.");
            }
            // With no cable set, only the container check applies.
            if (!Cable.HasValue)
            {
                return true;
            }
            if (!(Cable.Value.OldTransmissionMedium is Cyravex.Business.SelectionTool.Model.Network.Cable))
            {
                throw new CommandException("old cable is null");
            }
            if (!(Cable.Value.TransmissionMedium is Cyravex.Business.SelectionTool.Model.Network.Cable))
            {
                throw new CommandException("cable is null");
            }
            return true;
        }

        protected override CommandResult ExecuteInternal(object parameter)
        {
            var facts = new List<IIdentifiable<string>>();
            var articleContainer = SolutionHelper.GetArticleContainer(SolutionGraph, "NetworkArticle");
            if (LeftConnection.HasValue)
            {
                ReconnectConnector(LeftConnection.Value.Connector, LeftConnection.Value.Port, articleContainer);
                facts.Add(LeftConnection.Value.Port);
            }
            if (RightConnection.HasValue)
            {
                ReconnectConnector(RightConnection.Value.Connector, RightConnection.Value.Port, articleContainer);
                facts.Add(RightConnection.Value.Port);
            }
            // The type tests are repeated here, so the casts below only run on actual cables.
            if (Cable.HasValue && Cable.Value.OldTransmissionMedium is Cyravex.Business.SelectionTool.Model.Network.Cable &&
                Cable.Value.TransmissionMedium is Cyravex.Business.SelectionTool.Model.Network.Cable)
            {
                var oldCable = (Cyravex.Business.SelectionTool.Model.Network.Cable) Cable.Value.OldTransmissionMedium;
                var newCable = (Cyravex.Business.SelectionTool.Model.Network.Cable) Cable.Value.TransmissionMedium;
                // With the same Mlfb only the length is copied, otherwise both values are. Either
                // way the old cable ends up with the new cable's Mlfb and Length, and the old
                // object is the one reported as a fact.
                if (oldCable.Mlfb == newCable.Mlfb)
                {
                    oldCable.Length = newCable.Length;
                }
                else
                {
                    oldCable.Mlfb = newCable.Mlfb;
                    oldCable.Length = newCable.Length;
                }
                facts.Add(oldCable);
            }
            // The same facts list is passed to both messages and to the result.
            var transactionContext = new TransactionContext(
                ConnectWithCable,
                new ArticlesReconnectedWithNetworkMessage(this, facts),
                new ArticlesReconnectedWithNetworkMessage(this, facts));
            return new CommandResult { TransactionContext = transactionContext, Facts = facts };
        }

        /// <summary>
        /// Builds new physical connections for a connector and replaces the connector on the port
        /// through NetworkHelper. A null connector, port or container throws ArgumentNullException.
        /// </summary>
        private void ReconnectConnector(IConnector connector, Port port, ArticleContainer articleContainer)
        {
            if (null == connector)
            {
                throw new ArgumentNullException("connector");
            }
            if (null == port)
            {
                throw new ArgumentNullException("port");
            }
            if (null == articleContainer)
            {
                throw new ArgumentNullException("articleContainer");
            }
            int physicalConnectionCount;
            // A plain Connector gets one physical connection. A Plug gets the count from its
            // article property PhysicalConnectionCount, with 1 used when the value is null, so a
            // plug whose property reads 4 gets four connections. Any other connector type throws a
            // CommandException.
            if (connector is Connector)
            {
                physicalConnectionCount = 1;
            }
            else if (connector is Plug)
            {
                var plug = (connector as Plug);
                // The plug takes the container's IsOrder flag before its connections are built.
                plug.IsOrder = articleContainer.IsOrder;
                physicalConnectionCount = ProductService.GetArticlePropertyValue(plug.Mlfb, "PhysicalConnectionCount").ReplaceNullValue(1d).AsInt();
            }
            else
            {
                throw new CommandException("connector has wrong type.");
            }
            var physicalConnections = new List<PhysicalConnection>();
            // A count of zero or less leaves the list empty.
            for (int i = 0; i < physicalConnectionCount; i++)
            {
                // The connector is also passed as Identifiable; the as-cast yields null when it is
                // not one.
                var physicalConnection = SolutionFactory.CreatePhysicalConnection(connector, connector as Identifiable);
                physicalConnections.Add(physicalConnection);
            }
            NetworkHelper.ReplaceConnector(SolutionGraph, port, connector, physicalConnections);
        }
    }
}
