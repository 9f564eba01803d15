namespace Cyravex
{
    /// <summary>
    /// It takes no arguments, so handlers learn nothing about the sender or the snapshot requested.
    /// </summary>
    public delegate void UndoRedoEventHandler();

    /// <summary>
    /// Interface that classes need to fulfill to be able to
    /// publish undo/redo snapshot events.
    /// </summary>
    public interface IUndoRedoPublisher
    {
        /// <summary>
        /// Raised when a new snapshot (or even whole snapshot chain)
        /// should be saved.
        /// </summary>
        event UndoRedoEventHandler DoSnapshot;
    }
}
