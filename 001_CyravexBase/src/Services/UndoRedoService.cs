/*
 * Holds one undo/redo manager for state patch groups. The manager is created at construction with
 * MaxPatchGroupCount set to 10 and is exposed through a read-only property, so all callers of this
 * instance share one history.
 */
using Cyravex.Base.ValueObjects.PatchGroups;
using Cyravex.Undo;

namespace Cyravex.Base.Services
{
    /// <summary>
    /// Implementation for <see cref="IUndoRedoService"/>.
    /// </summary>
    public class UndoRedoService : IUndoRedoService
    {
        private readonly UndoRedoManager<IStatePatchGroup<PatchGroupState>> _manager;

        public UndoRedoService()
        {
            _manager = new UndoRedoManager<IStatePatchGroup<PatchGroupState>> {MaxPatchGroupCount = 10};
        }

        public UndoRedoManager<IStatePatchGroup<PatchGroupState>> Manager
        {
            get
            {
                return _manager;
            }
        }
    }
}
