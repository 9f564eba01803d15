/*
 * Undoes the current patch group. Before calling Undo, it collects the distinct identifiables
 * touched by the group as facts and keeps the group's inverse action message, so both describe the
 * group being undone. After the transaction it raises a context change and publishes that message.
 * The command can run only when a solution exists and the undo manager reports CanUndo.
 */
using System.Linq;

using Cyravex.Messaging;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    public class UndoCommand : UndoRedoCommandBase
    {
        /// <summary>
        /// Written in ExecuteInternal and read in ActionAfterTransactionContextAction, so it holds
        /// a meaningful message only after an execution has run.
        /// </summary>
        private IMessage _inverseActionMessage;

        protected override string CommandActionContext
        {
            get { return "Undo"; }
        }

        protected override void ActionAfterTransactionContextAction()
        {
            CommandService.RaiseContextChanged();
            Messenger.Publish(_inverseActionMessage);
        }

        protected override bool CanExecuteInternal(object parameter)
        {
            return null != SolutionGraph.GetSolution() && UndoRedoService.Manager.CanUndo;
        }

        protected override bool CheckExecuteParameter()
        {
            return true;
        }

        protected override CommandResult ExecuteInternal(object parameter)
        {
            var facts = GetIdentifiableFromPatchGroup(UndoRedoService.Manager.CurrentPatchGroup).ToArray();

            _inverseActionMessage = UndoRedoService.Manager.CurrentPatchGroup.State.InverseActionMessage;
            UndoRedoService.Manager.Undo();
            return new CommandResult
            {
                Facts = facts
            };
        }
    }
}
