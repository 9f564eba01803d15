/*
 * Sets and removes named properties on one identifiable, then updates its write time and reports
 * it as the only fact under the PropertiesUpdate context. Identifiable and both collections must
 * be non-null, or CheckExecuteParameter throws a CommandException. Values are set before names are
 * removed, so a key present in both collections ends up removed. AddProperties and
 * RemoveProperties are protected so that derived commands can run the same steps.
 */
using System.Collections.Generic;

using Cyravex.Base.Prism.SelectionTool.Commands.Exceptions;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Transaction;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    public class UpdateIdentifiablePropertiesCommand : BusinessCommand
    {
        public const string PropertiesUpdate = "SGA.PropertiesUpdate";

        protected override string CommandActionContext
        {
            get { return "Update.Properties"; }
        }

        public Identifiable Identifiable { get; set; }

        public List<string> PropertiesToRemove { get; set; }

        public Dictionary<string, object> PropertiesToSet { get; set; }

        protected override void ActionAfterTransactionContextAction()
        {
        }

        protected void AddProperties()
        {
            // An empty dictionary sets nothing; the command still proceeds to removals and the
            // write-time update.
            foreach (var property in PropertiesToSet)
            {
                Identifiable.SetProperty(property.Key, property.Value, true);
            }
        }

        protected override bool CanExecuteInternal(object parameter)
        {
            return true;
        }

        protected override bool CheckExecuteParameter()
        {
            if (Identifiable == null)
            {
                throw new CommandException("Identifiable not set as command property");
            }

            if (PropertiesToSet == null)
            {
                throw new CommandException("PropertiesToSet is null.");
            }

            if (PropertiesToRemove == null)
            {
                throw new CommandException("PropertiesToRemove is null.");
            }

            return true;
        }

        protected override CommandResult ExecuteInternal(object parameter)
        {
            AddProperties();
            RemoveProperties();

            BusinessCommandHelper.UpdateLastWriteTime(SolutionGraph, Identifiable);

            var transactionContext = new TransactionContext(PropertiesUpdate, null, null);
            return new CommandResult
                   {
                       TransactionContext = transactionContext,
                       Facts = new[] { Identifiable }
                   };
        }

        protected void RemoveProperties()
        {
            // Names are removed in list order, one RemoveProperty call each.
            PropertiesToRemove.ForEach(prop => Identifiable.RemoveProperty(prop));
        }
    }
}
