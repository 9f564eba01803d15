using System.Collections.Generic;
using System.Linq;

using Cyravex.Base.Prism.SelectionTool.Commands.Exceptions;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Transaction;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    /// <summary>
    /// Command to disconnect a <see cref="Connection"/> between a <see cref="Module"/> (communication module) and a <see cref="Device"/> (reader).
    /// </summary>
    public class RemoveIdentConnectionCommand : BusinessCommand
    {
        private const string ChangeIdentConnection = "Command.RemoveIdentConnection";
        /// <summary>
        /// Gets or sets the connection.
        /// </summary>
        public Connection Connection { get; set; }

        protected override string CommandActionContext => ChangeIdentConnection;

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
            return SolutionGraph != null;
        }

        /// <summary>
        /// Checks the parameters.
        /// </summary>
        /// <returns><c>True</c> if the parameters are correct, otherwise an <see cref="CommandException"/> will be thrown.</returns>
        /// <exception cref="CommandException">Will be thrown id some parameters are invalid or missing.</exception>
        protected override bool CheckExecuteParameter()
        {
            if (null == Connection)
            {
                throw new CommandException("Cannot find the connection");
            }

            return true;
        }

        /// <summary>
        /// Executes the action.
        /// </summary>
        /// <param name="parameter">Not in use.</param>
        /// <returns>The result of the execution.</returns>
        protected override CommandResult ExecuteInternal(object parameter)
        {
            // The source is expected to be the reader; if it is not a Device, device is null here.
            Device device = Connection.Source as Device;
            // Remove Connection between Reader and Module
            SolutionGraph.Remove(Connection);
            
            // Get UserSelectionProperty
            var userSelections = UserSelectionPersistenceHelper
                .GetUserSelections(device, d => Enumerable.Empty<KeyValuePair<string, string>>())
                .ToList();
            // Both keys are removed together since a port without a communication device has no
            // meaning.
            userSelections.RemoveAll(item => item.Key.EndsWith("IdentCommunicationDevice") || item.Key.EndsWith("IoLinkPort"));
            // The keys are kept with null values rather than dropped.
            userSelections.Add(new KeyValuePair<string, string>("RfidConfigurator.CommunicationPage.IdentCommunicationDevice", null));
            userSelections.Add(new KeyValuePair<string, string>("RfidConfigurator.CommunicationPage.IoLinkPort", null));

            // Add userselection 
            var formattedUserSelection = UserSelectionPersistenceHelper.GetFormattedUserSelections(userSelections);
            UserSelectionPersistenceHelper.SetUserSelectionsProperty(device, formattedUserSelection);

            var transactionContext = new TransactionContext(ChangeIdentConnection);

            //for refresh
            var facts = new List<object>
            {
                device
            };

            return new CommandResult()
            {
                TransactionContext = transactionContext,
                Facts = facts
            };
        }
    }
}
