/*
 * Redoes the next step through the undo/redo manager and reports the identifiables of the patch
 * group that becomes current as the command's facts. It also keeps that group's stored action
 * message. ActionAfterTransactionContextAction then publishes that message and raises a context
 * change, so it relies on ExecuteInternal having set _actionMessage first.
 */
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.Commands.Exceptions;
using Cyravex.Business.SelectionTool.States;
using Cyravex.DesignPatterns;
using Cyravex.Messaging;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    public class RedoCommand : UndoRedoCommandBase
    {
        private IMessage _actionMessage;
        protected override string CommandActionContext
        {
            get { return "Redo"; }
        }

        protected override void ActionAfterTransactionContextAction()
        {
            Messenger.Publish(_actionMessage);
            CommandService.RaiseContextChanged();
        }

        protected override bool CanExecuteInternal(object parameter)
        {
            return null != SolutionGraph.GetSolution() && UndoRedoService.Manager.CanRedo;
        }

        protected override bool CheckExecuteParameter()
        {
            return true;
        }

        protected override CommandResult ExecuteInternal(object parameter)
        {
            UndoRedoService.Manager.Redo();
            // Read after Redo() so that both the facts and the action message come from the patch
            // group Redo has just made current.
            var redo = GetIdentifiableFromPatchGroup(UndoRedoService.Manager.CurrentPatchGroup).ToArray();
            _actionMessage = UndoRedoService.Manager.CurrentPatchGroup.State.ActionMessage;

            return new CommandResult { Facts = redo };
        }
    }
}
