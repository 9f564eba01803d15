/*
 * Sets or clears the Selected flag of a configuration option from the command parameter, which
 * must be a boxed bool. Only ConfigurationOption is checked before execution, and a missing one
 * raises a CommandException. The result lists the Device property, as the caller set it, as its
 * fact, with a transaction context under the command's action id.
 */
using System;
using System.Collections.Generic;
using Cyravex.Base.Prism.SelectionTool.Commands.Exceptions;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Transaction;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    public class ChangeConfigurationOptionSelectionCommand : BusinessCommand
    {
        private const string ActionTextId = "SGA.ChangeConfigurationOptionSelectionCommand";

        protected override string CommandActionContext => ActionTextId;

        public ConfigurationOption ConfigurationOption { get; set; }
        public Device Device { get; set; }

        protected override void ActionAfterTransactionContextAction()
        {
        }

        protected override bool CanExecuteInternal(object parameter)
        {
            return true;
        }

        protected override bool CheckExecuteParameter()
        {
            if (null == ConfigurationOption)
                throw new CommandException($"{nameof(ConfigurationOption)} not set as command property");
            return true;
        }

        /// <summary>
        /// A null parameter raises ArgumentNullException. Any non-bool value, such as the string
        /// "true", raises ArgumentException naming its actual type. Only a boxed true or false
        /// reaches the assignment.
        /// </summary>
        protected override CommandResult ExecuteInternal(object isChecked)
        {
            if (isChecked == null)
            {
                throw new ArgumentNullException(nameof(isChecked));
            }

            if (!(isChecked is bool))
            {
                throw new ArgumentException($"Expected Type: Boolean, Actual Type: {isChecked.GetType()}", nameof(isChecked));
            }
            
            ConfigurationOption.Selected = (bool)isChecked;
            return new CommandResult
            {
                Facts = new List<Device> { Device },
                TransactionContext = new TransactionContext(ActionTextId)
            };
        }
    }
}
