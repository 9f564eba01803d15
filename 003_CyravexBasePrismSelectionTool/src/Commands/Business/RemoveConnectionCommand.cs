/*
 * Removes the connection held in the Connection property from the solution graph and reports its
 * source and target as the command's facts, under the "SGA.ConnectionRemove" transaction context.
 * Can-execute requires a graph, a connection and a non-empty connection type. Source and target
 * are looked up by Id among the graph's identifiables before removal. A missing one stops the
 * command with a CommandException before anything is changed.
 */
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.Commands.Exceptions;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Transaction;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    /// <summary>
    /// This command removes the specified connection.
    /// </summary>
    public class RemoveConnectionCommand : BusinessCommand
    {
        /// <summary>
        /// The parent action transaction context name.
        /// </summary>
        private const string CommandActionContextName = "Remove.Connection";

        /// <summary>
        /// The name of removal transaction command
        /// </summary>
        private const string RemoveConnection = "SGA.ConnectionRemove";

        protected override string CommandActionContext
        {
            get
            {
                return CommandActionContextName;
            }
        }

        public Connection Connection { get; set; }

        protected override void ActionAfterTransactionContextAction()
        {

        }

        protected override bool CanExecuteInternal(object parameter)
        {
            return null != SolutionGraph && null != Connection && !string.IsNullOrEmpty(Connection.ConnectionType);
        }

        protected override bool CheckExecuteParameter()
        {
            return true;
        }

        protected override CommandResult ExecuteInternal(object parameter)
        {
            // Endpoints are matched by Id, so the facts are the graph's own identifiables with
            // those Ids; if several share an Id, the first one found wins.
            Identifiable source = SolutionGraph.GetIdentifiables().FirstOrDefault(ident => ident.Id == Connection.Source.Id);
            Identifiable target = SolutionGraph.GetIdentifiables().FirstOrDefault(ident => ident.Id == Connection.Target.Id);

            if (null == source)
            {
                throw new CommandException("Source is not set.");
            }

            if (null == target)
            {
                throw new CommandException("Target is not set.");
            }

            // Removal runs only after both lookups succeed, so a failed lookup leaves the graph
            // untouched.
            ConnectionHelper.Remove(SolutionGraph, new[] { Connection });

            TransactionContext transactionContext = new TransactionContext(RemoveConnection);
            return new CommandResult { TransactionContext = transactionContext, Facts = new[] { source, target } };
        }
    }
}
