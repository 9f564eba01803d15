/*
 * Exposes one undo/redo manager over state patch groups of PatchGroupState.
 */
using Cyravex.Base.ValueObjects.PatchGroups;
using Cyravex.Undo;

namespace Cyravex.Base.Services
{
    public interface IUndoRedoService
    {
        UndoRedoManager<IStatePatchGroup<PatchGroupState>> Manager { get; }
    }
}
