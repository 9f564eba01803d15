/*
 * Undoes the current patch group and then clears the redo history. Facts from the group are passed
 * through ExtendsFacts as a HashSet, which drops duplicates. The group's inverse action message is
 * kept for publishing after the transaction. The command is available only when a solution exists
 * and CanUndo is true.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Messaging;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    public class UndoWithRedoClearCommand : UndoRedoCommandBase
    {
        private IMessage _inverseActionMessage;
        protected override string CommandActionContext
        {
            get { return "UndoWidthRedoClear"; }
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
            var facts = GetIdentifiableFromPatchGroup(UndoRedoService.Manager.CurrentPatchGroup).ToList();
            var extendedFacts = ExtendsFacts(new HashSet<object>(facts));

            // With no current group, the fact query is empty because the as-cast fails on null.
            // The command returns early without undoing, and _inverseActionMessage keeps its
            // previous value.
            if (UndoRedoService.Manager.CurrentPatchGroup == null)
            {
                return new CommandResult
                {
                    Facts = extendedFacts
                };
            }

            _inverseActionMessage = UndoRedoService.Manager.CurrentPatchGroup.State.InverseActionMessage;
            UndoRedoService.Manager.Undo();
            // Clearing runs after Undo, so whatever Undo leaves in the redo history is discarded
            // as well.
            UndoRedoService.Manager.ClearRedoPatchGroups();
            return new CommandResult
            {
                Facts = extendedFacts
            };
        }
    }
}
