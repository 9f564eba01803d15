/*
 * Undo and redo contract with CanUndo and CanRedo flags alongside the two operations.
 */
namespace Cyravex
{
    public interface ISupportsUndoRedo
    {
        bool CanRedo { get; }

        bool CanUndo { get; }

        void Redo();

        void Undo();
    }
}
