/*
 * Adds an event to the partial undo/redo text component that passes an IPatchGroup when the
 * current patch group changes.
 */
using System;

using Cyravex.Undo;


namespace Cyravex.Base.Text
{
    public partial interface IUndoRedoTextAppComponent
    {
        event Action<IPatchGroup> CurrentPatchGroupChanged;
    }
}
