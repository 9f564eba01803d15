/*
 * Cuts the current selection: it first copies it through CopyCommand, then removes the selected
 * objects and their connected objects from the solution graph. Before removal it records the
 * container of the selected item. After the transaction it processes the business trigger from
 * removal. If anything was removed and the state is not ProjectsSelectedState, it selects that
 * container, then raises a context-changed notification. The three fields carry this state from
 * ExecuteInternal to ActionAfterTransactionContextAction. It is enabled only in a selection state
 * that is neither a solution-project nor a catalog-item selection, and not on an occupied slot.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.Commands.Exceptions;
using Cyravex.Base.Prism.SelectionTool.Helper;
using Cyravex.Business.Messages;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.States;
using Cyravex.Graph;
using Cyravex.Messaging;
using Cyravex.State;
using Cyravex.Transaction;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    public class CutCommand : ClipboardCommand
    {
        /// <summary>
        /// Trigger returned by the last Remove call, processed after the transaction.
        /// </summary>
        private IMessage _businessTrigger;
        /// <summary>
        /// Captured before removal because the graph lookups need the objects still present.
        /// </summary>
        private IIdentifiable<string> _parent;
        private bool _removedAny;

        protected override string CommandActionContext
        {
            get { return "CutCommand"; }
        }

        /// <summary>
        /// Order matters: the trigger is processed before the selection fallback, and the
        /// context-changed notification comes last.
        /// </summary>
        protected override void ActionAfterTransactionContextAction()
        {
            if (null != _businessTrigger)
            {
                StateMachineClientBusiness.Process(_businessTrigger);
            }

            if (_removedAny)
            {
                var state = StateMachineClientBusiness.GetCurrentState() as ProjectsSelectedState;
                if (null == state)
                {
                    BusinessCommandHelper.SelectIdentifiable(StateMachineClientBusiness, this, _parent);
                }
            }

            CommandService.RaiseContextChanged();
        }

        /// <summary>
        /// IsSelectedSlotEmpty gives null when no slot applies or true for an empty slot, both
        /// allowing the cut; false, for an occupied slot, blocks it.
        /// </summary>
        protected override bool CanExecuteInternal(object parameter)
        {
            var state = StateMachineClientBusiness.GetCurrentState() as SelectionState;
            if (null == state)
            {
                return false;
            }

            var solutionSelectedState = state as ProjectsSelectedState;
            if (null != solutionSelectedState && solutionSelectedState.Project is Solution)
            {
                return false;
            }

            if (state is CatalogItemSelectedState)
            {
                return false;
            }

            var slotEmpty = IsSelectedSlotEmpty();

            return !slotEmpty.HasValue || slotEmpty.Value;
        }

        /// <summary>
        /// Throws outside a SelectionState or with nothing selected; a catalog item as the first
        /// selection returns false, and other cases fall back to the CanExecuteInternal rules.
        /// </summary>
        protected override bool CheckExecuteParameter()
        {
            var state = StateMachineClientBusiness.GetCurrentState() as SelectionState;
            if (null == state)
            {
                throw new CommandException("SelectionState expected");
            }

            var selectedIdentifiable = state.SelectedObjects.FirstOrDefault();
            if (null == selectedIdentifiable)
            {
                throw new CommandException("no object selected");
            }

            if (selectedIdentifiable is CatalogItem)
            {
                return false;
            }

            return CanExecuteInternal(null);
        }

        protected override CommandResult ExecuteInternal(object parameter)
        {
            // The copy runs before anything is removed, so the objects are still available to it.
            new CopyCommand().Execute(null);

            _parent = GetParentIdentifiableFromCurrentState();
            // Reset per execution so a previous run cannot trigger reselection.
            _removedAny = false;
            return RemoveIdentifiable();
        }

        /// <summary>
        /// Maps the state to the container to reselect: project or device to its parent project,
        /// rack to its device, slot to its Source, module to its slot or else device, accessory to
        /// its module or else device; other states give null.
        /// </summary>
        private IIdentifiable<string> GetParentIdentifiableFromCurrentState()
        {
            var state = StateMachineClientBusiness.GetCurrentState();

            if (state is ProjectsSelectedState)
            {
                return SolutionGraph.GetParent<Project>(((ProjectsSelectedState) state).Project);
            }

            if (state is DevicesSelectedState)
            {
                return SolutionGraph.GetParent<Project>(((DevicesSelectedState) state).Device);
            }

            if (state is RackSelectedState)
            {
                return SolutionGraph.GetParent<Device>(((RackSelectedState) state).Rack);
            }

            if (state is SlotsSelectedState)
            {
                return ((SlotsSelectedState) state).Slot.Source;
            }

            if (state is ModuleSelectedState)
            {
                var slot = SolutionGraph.GetSlot(((ModuleSelectedState) state).Module);
                if (null != slot)
                {
                    return slot;
                }
                return SolutionGraph.GetDevice(((ModuleSelectedState) state).Module);
            }

            if (state is AccessorySelectedState)
            {
                var module = SolutionGraph.GetModule(((AccessorySelectedState) state).Accessory);
                if (null != module)
                {
                    return module;
                }
                return SolutionGraph.GetDevice(((AccessorySelectedState) state).Accessory);
            }

            return null;
        }

        private CommandResult RemoveIdentifiable()
        {
            IdentifiableMessage createMessage = null;
            IdentifiableMessage removeMessage = null;
            var transactionContext = string.Empty;

            var removedParentElements = new List<IIdentifiable<string>>();

            IMessage businessTriggerMessage = null;

            var selectedObjects =
                ((SelectionState) StateMachineClientBusiness.GetCurrentState()).SelectedObjects.ToList();
            // Union drops duplicates; objects already gone because an earlier Remove took them are
            // skipped by the existence check.
            foreach (var selectedIdentifiable in GetConnectedObjects(selectedObjects).Union(selectedObjects))
            {
                if (!SolutionGraph.ExistsIdentifiable(selectedIdentifiable))
                {
                    continue;
                }

                // Projects are left in place while the portal view is active.
                if (IsPortalViewActiv() && selectedIdentifiable is Project)
                {
                    continue;
                }

                // The out values are overwritten each pass, so the transaction uses those of the
                // last removed object; with no removal, the context name stays empty and the
                // messages null.
                var removedParentElement = Remove(SolutionGraph, selectedIdentifiable, out businessTriggerMessage,
                    out transactionContext, out createMessage, out removeMessage);
                removedParentElements.Add(removedParentElement);
                // Facts list both the returned parent element and the removed object itself.
                removedParentElements.Add(selectedIdentifiable);
                _removedAny = true;
            }

            _businessTrigger = businessTriggerMessage;

            var transactionContextResult = new TransactionContext(transactionContext, createMessage, removeMessage);

            return new CommandResult {TransactionContext = transactionContextResult, Facts = removedParentElements};
        }
    }
}
