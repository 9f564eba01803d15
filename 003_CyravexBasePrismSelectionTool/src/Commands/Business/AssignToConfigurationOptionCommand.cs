/*
 * Assigns an article to a configuration option in the solution graph; both are set as properties
 * before execution. CheckExecuteParameter throws a CommandException for either missing property
 * instead of returning false, and CanExecuteInternal allows execution unconditionally. The result
 * names the article's parent device as its fact and opens a transaction context under the
 * command's action id. No follow-up action runs after the transaction.
 */
using Cyravex.Base.Prism.SelectionTool.Commands.Exceptions;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Transaction;
using System.Collections.Generic;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    public class AssignToConfigurationOptionCommand : BusinessCommand
    {
        private const string ActionTextId = "SGA.AssignToConfigurationOption";

        public Article Article { get; set; }

        protected override string CommandActionContext
        {
            get
            {
                return ActionTextId;
            }
        }

        public ConfigurationOption ConfigurationOption { get; set; }

        protected override void ActionAfterTransactionContextAction()
        {
        }

        protected override bool CanExecuteInternal(object parameter)
        {
            return true;
        }

        protected override bool CheckExecuteParameter()
        {
            if (null == Article)
                throw new CommandException($"{nameof(Article)} not set as command property");
            if (null == ConfigurationOption)
                throw new CommandException($"{nameof(ConfigurationOption)} not set as command property");
            return true;
        }

        protected override CommandResult ExecuteInternal(object parameter)
        {
            ConfigurationOptionHelper.AssignToConfigurationOption(SolutionGraph, ConfigurationOption, Article);
            // The parent device is looked up after the assignment and becomes the single fact of
            // the result.
            var device = SolutionGraph.GetParent<Device>(Article);
            return new CommandResult
            {
                Facts = new List<Device> { device },
                TransactionContext = new TransactionContext(ActionTextId)
            };
        }
    }
}
