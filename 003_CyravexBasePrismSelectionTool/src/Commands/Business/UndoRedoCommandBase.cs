/*
 * Shared base for the undo commands. It resolves the command service and the undo/redo service
 * from the service locator on first access and caches them in fields. It also turns a patch group
 * into the distinct identifiables it touched. Only a RecordedObjectsPatchGroup over IGraph
 * produces anything. Each graph-element or edge patch adds its ActionValue when that value is an
 * IIdentifiable<string>.
 */
using System.Collections.Generic;
using System.Linq;

using Cyravex.Base.Services;
using Cyravex.Base.ValueObjects.PatchGroups;
using Cyravex.Graph;
using Cyravex.Undo;
using Cyravex.Windows;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    public abstract class UndoRedoCommandBase : BusinessCommand
    {
        private ICommandService _commandService;
        private IUndoRedoService _undoRedoService;

        protected ICommandService CommandService
        {
            get { return _commandService ?? (_commandService = ServiceLocator.GetInstance<ICommandService>()); }
        }

        protected IUndoRedoService UndoRedoService
        {
            get { return _undoRedoService ?? (_undoRedoService = ServiceLocator.GetInstance<IUndoRedoService>()); }
        }

        protected IEnumerable<IIdentifiable<string>> GetIdentifiableFromPatchGroup(IStatePatchGroup<PatchGroupState> patchGroup)
        {
            // Distinct folds repeats when several patches act on the same object. For example,
            // three patches on one node give a single entry, compared by the object's default
            // equality.
            return InternalGetIdentifiableFromPatchGroup(patchGroup).Distinct();
        }

        /// <summary>
        /// This is an iterator, so nothing runs until a caller enumerates it (ToArray or ToList in
        /// the commands).
        /// </summary>
        private static IEnumerable<IIdentifiable<string>> InternalGetIdentifiableFromPatchGroup(IStatePatchGroup<PatchGroupState> patchGroup)
        {
            // A null group or a group of another type fails the as-cast, and the result is an
            // empty sequence.
            var recordObjectPatchGroup = patchGroup as RecordedObjectsPatchGroup<IGraph, PatchGroupState>;
            if (recordObjectPatchGroup == null)
            {
                yield break;
            }

            foreach (var patch in recordObjectPatchGroup.Patches)
            {
                var graphPatch = patch as Patch<IGraph, object, IGraphElement>;
                if (graphPatch != null)
                {
                    var nodeActionValue = graphPatch.ActionValue as IIdentifiable<string>;

                    if (nodeActionValue != null)
                    {
                        yield return nodeActionValue;
                    }

                    // Continue stops a graph-element patch from also being tested as an edge
                    // patch.
                    continue;
                }

                var edgePactch = patch as Patch<IGraph, object, IEdge>;
                var edgeActionValue = edgePactch?.ActionValue as IIdentifiable<string>;

                if (edgeActionValue != null)
                {
                    yield return edgeActionValue;
                }
            }
        }
    }
}
