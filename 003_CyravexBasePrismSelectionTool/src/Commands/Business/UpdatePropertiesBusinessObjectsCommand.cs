/*
 * Applies property updates and then property removals to business objects through
 * UpdatePropertiesHelper, collecting every touched object in a set. It then wraps the objects that
 * are IIdentifiable<string> in an IdentifiableChangedMessage under the "SGA.PropertyChange"
 * transaction context.
 */
using System.Collections.Generic;
using System.Linq;

using Cyravex.Base.Prism.SelectionTool.Commands.Business.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.Commands.Exceptions;
using Cyravex.Base.Prism.SelectionTool.Commands.Helpers;
using Cyravex.Business.Messages;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Messaging;
using Cyravex.Transaction;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    public class UpdatePropertiesBusinessObjectsCommand : BusinessCommand
    {
        public const string Change = "SGA.PropertyChange";

        private const string UpdateProperty = "Update.Property";

        protected override string CommandActionContext => UpdateProperty;

        public IEnumerable<UpdateBusinessObjectPorperty> PropertiesToRemove { get; set; }

        public IEnumerable<UpdateBusinessObjectPorperty> UpdateBusinessObjectsPorperties { get; set; }

        protected override void ActionAfterTransactionContextAction()
        {
        }

        protected override bool CanExecuteInternal(object parameter)
        {
            // Can execute only when at least one of the two lists is non-null and non-empty.
            return CheckExecuteParameter();
        }

        protected override bool CheckExecuteParameter()
        {
            var isPropertyValid = UpdateBusinessObjectsPorperties != null && UpdateBusinessObjectsPorperties.Any();
            var isRmovPropertyValid = PropertiesToRemove != null && PropertiesToRemove.Any();

            return isPropertyValid | isRmovPropertyValid;
        }

        protected override CommandResult ExecuteInternal(object parameter)
        {
            // A set keeps an object that is both updated and stripped of properties from appearing
            // twice as a fact.
            HashSet<object> facts = new HashSet<object>();
            if (UpdateBusinessObjectsPorperties != null)
            {
                UpdatePropertiesHelper.UpdateProperties(UpdateBusinessObjectsPorperties, SolutionGraph, facts);
            }
            // Removals run after updates, so a property named in both lists ends up removed.
            if (PropertiesToRemove != null)
            {
                UpdatePropertiesHelper.RemoveProperties(PropertiesToRemove, SolutionGraph, facts);
            }
            // Only facts that are IIdentifiable<string> go into the message; the Facts property
            // still returns the full set.
            var message = new IdentifiableChangedMessage(this, facts.OfType<IIdentifiable<string>>());
            var transactionContext = new TransactionContext(Change, message, message);
            return new CommandResult
            {
                TransactionContext = transactionContext,
                Facts = facts
            };
        }
    }
}
