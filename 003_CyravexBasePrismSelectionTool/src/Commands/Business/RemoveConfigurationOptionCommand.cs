/*
 * Deletes a configuration option from the solution graph and returns as facts the devices that own
 * articles tied to that option.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Base.Prism.SelectionTool.Commands.Exceptions;
using Cyravex.Transaction;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    /// <summary>
    /// Removes a configuration option
    /// </summary>
    public class RemoveConfigurationOptionCommand : BusinessCommand
    {
        #region COMMAND

        private const string ActionTextId = "SGA.RemoveConfigurationOptionCommand";

        protected override string CommandActionContext { get { return ActionTextId; } }

        #endregion //COMMAND

        #region COMMAND PARAMETER

        /// <summary>
        /// The <see cref="ConfigurationOption"/> that should be removed
        /// </summary>
        public ConfigurationOption ConfigurationOption { get; set; }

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
            // A missing option stops the command with a CommandException instead of a false
            // result.
            if (null == ConfigurationOption)
                throw new CommandException("ConfigurationOption not set as command property");

            return true;
        }

        protected override CommandResult ExecuteInternal(object parameter)
        {
            // The affected devices have to be collected before the option is removed, because
            // afterwards the articles can no longer be found through it. Each article is mapped to
            // its parent device. Distinct keeps a device only once even when several of its
            // articles use the option. ToList fixes the result before the graph changes.
            List<Device> changedDevices = ConfigurationOptionHelper.GetArticlesConnectedToOption(SolutionGraph, ConfigurationOption)
                .Select(article => SolutionGraph.GetParent<Device>(article)).Distinct().ToList();

            ConfigurationOptionHelper.RemoveConfigurationOption(SolutionGraph, ConfigurationOption);

            var transactionContext = new TransactionContext(ActionTextId);
            return new CommandResult { Facts = changedDevices, TransactionContext = transactionContext };
        }

        #endregion //OVERRIDES
    }
}
