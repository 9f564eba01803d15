/*
 * Detaches one article from a configuration option in the solution graph and returns the article's
 * parent device as the only fact. Both parameters are required. The article is checked before the
 * option, so when both are missing the exception names the article.
 */
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Base.Prism.SelectionTool.Commands.Exceptions;
using Cyravex.Transaction;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    /// <summary>
    /// Removes a article from a configuration option
    /// </summary>
    public class RemoveFromConfigurationOptionCommand : BusinessCommand
    {
        #region COMMAND

        private const string ActionTextId = "SGA.RemoveFromConfigurationOption";

        protected override string CommandActionContext { get { return ActionTextId; } }

        #endregion //COMMAND

        #region COMMAND PARAMETER

        /// <summary>
        /// The <see cref="ConfigurationOption"/> from which the <see cref="Article"/> should be removed
        /// </summary>
        public ConfigurationOption ConfigurationOption { get; set; }

        /// <summary>
        /// The <see cref="Article"/> that should be removed from the respective <see cref="ConfigurationOption"/>
        /// </summary>
        public Article Article { get; set; }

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
            if (null == Article)
                throw new CommandException("Article not set as command property");

            if (null == ConfigurationOption)
                throw new CommandException("ConfigurationOption not set as command property");

            return true;
        }

        protected override CommandResult ExecuteInternal(object parameter)
        {
            // The parent device is looked up after this call. That relies on the article still
            // having a Device parent in the graph once it has been detached from the option.
            ConfigurationOptionHelper.RemoveFromConfigurationOption(SolutionGraph, ConfigurationOption, Article);

            var device = SolutionGraph.GetParent<Device>(Article);

            var transactionContext = new TransactionContext(ActionTextId);
            // Facts holds exactly one device. The transaction context carries only the action text
            // id, with no created or removed messages.
            return new CommandResult { Facts = new List<Device> { device }, TransactionContext = transactionContext };
        }

        #endregion //OVERRIDES
    }
}
