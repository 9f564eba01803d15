using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.Commands.Exceptions;
using Cyravex.Business.Messages;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.States;
using Cyravex.Collections;
using Cyravex.Messaging;
using Cyravex.Transaction;
using Cyravex.Units;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    public class RemoveCommand : ClipboardCommand
    {
        /// <summary>
        /// Gets the action context of the command.
        /// </summary>
        /// <value>
        /// The action context of the command.
        /// </value>
        protected override string CommandActionContext
        {
            get { return "Remove.Identifiable"; }
        }

        /// <summary>
        /// Optional: Action will be executed after the complete transaction context 
        /// (including message handling and state change)
        /// </summary>
        protected override void ActionAfterTransactionContextAction()
        {
            // Sent with an empty device array, so listeners only learn that a removal happened,
            // not which devices.
            Messenger.Publish(new DevicesRemovedMessage(this, new Device[0]));
        }

        /// <summary>
        /// Determines whether the command can execute
        /// </summary>
        /// <param name="parameter">Optional parameter</param>
        /// <returns>
        ///     <newc>true</newc> if this command can execute; otherwise <newc>false</newc>.
        /// </returns>
        protected override bool CanExecuteInternal(object parameter)
        {
            var items = GetItemsToRemove(parameter).ToList();

            // Any selection containing the solution disables the whole command, even when other
            // items are also selected.
            if (items.Any(item => item is Solution))
            {
                //we may not remove the solution itself
                return false;
            }

            // A single empty slot in the selection also blocks the command as a whole.
            if (items.Any(IsEmptySlot))
            {
                //empty slots may not be removed
                return false;
            }

            return items.Any();
        }

        /// <summary>
        /// Perform checks of the parameter passed in into the Execute method.
        /// </summary>
        /// <exception cref="CommandException">
        /// The current state is no <see cref="SelectionState" />
        /// or
        /// no object is selected.
        /// </exception>
        /// <returns>
        ///   <newc>true</newc> if the parameter check passes; otherwise false.
        /// </returns>
        protected override bool CheckExecuteParameter()
        {
            SelectionState state = StateMachineClientBusiness.GetCurrentState() as SelectionState;
            if (null == state)
            {
                throw new CommandException("SelectionState expected");
            }

            // Only the first selected object is checked; a catalog item there turns the check into
            // false instead of an exception.
            IIdentifiable<string> identifiableToRemove = state.SelectedObjects.FirstOrDefault();
            if (identifiableToRemove == null)
            {
                throw new CommandException("no object selected");
            }

            if (identifiableToRemove is CatalogItem)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The internal execution logic.
        /// </summary>
        /// <param name="parameter">The parameter passed in from the Execute method.</param>
        protected override CommandResult ExecuteInternal(object parameter)
        {
            IEnumerable<IIdentifiable<string>> items = GetItemsToRemove(parameter);
            IdentifiableMessage networkInterfaceChangedMessage = null;
            IdentifiableMessage portChangedMessage = null;
            string transactionContextName = String.Empty;
            List<IIdentifiable<string>> deletedElements = new List<IIdentifiable<string>>();
            IMessage transitionMessage = null;
            foreach (IIdentifiable<string> identifiable in items)
            {
                // Connected objects are listed before the selection, so earlier removals can
                // already have taken later items with them; these are skipped.
                if (!SolutionGraph.ExistsIdentifiable(identifiable))
                {
                    continue;
                }
                // The out values are overwritten on each pass, so the transaction name, messages
                // and state transition all come from the last removed item.
                var removed = Remove(SolutionGraph, identifiable, out transitionMessage, out transactionContextName, out networkInterfaceChangedMessage, out portChangedMessage);
                // Each removal is reported as facts: the removed result plus the item it was called
                // for.
                deletedElements.Add(removed);
                deletedElements.Add(identifiable);
            }
            if (transitionMessage != null)
            {
                // The state transition is processed once, after every item has been removed.
                StateMachineClientBusiness.Process(transitionMessage);
            }

            TransactionContext transactionContext = new TransactionContext(transactionContextName, networkInterfaceChangedMessage, portChangedMessage);
            return new CommandResult { TransactionContext = transactionContext, Facts = deletedElements };
        }

        private IEnumerable<IIdentifiable<string>> GetItemsToRemove(object parameter)
        {
            if (parameter is IIdentifiable<string>)
            {
                return ((IIdentifiable<string>)parameter).Yield();
            }

            SelectionState state = StateMachineClientBusiness.GetCurrentState() as SelectionState;
            if (null == state)
            {
                return Enumerable.Empty<IIdentifiable<string>>();
            }

            var stateList = state.SelectedObjects.ToList();
            // Connected objects come first in the sequence so they are removed before the selected
            // objects themselves.
            return GetConnectedObjects(stateList).Concat(stateList);
        }

    }
}
