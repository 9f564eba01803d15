/*
 * Declares lookups of localized labels for undo and redo steps and for any given patch group.
 */
using System;
using Cyravex.Base.ValueObjects.PatchGroups;
using Cyravex.Undo;

namespace Cyravex.Base.Text
{
    public partial interface IUndoRedoTextAppComponent
    {
        string GetRedoText();
        string GetTextFromPatchGroup(IStatePatchGroup<PatchGroupState> patchGroup);
        string GetUndoText();
    }
}
