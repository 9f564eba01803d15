/*
 * Turns the undo manager's current and next patch groups into localized labels for undo and redo,
 * and re-raises the manager's current-group changes as its own event.
 */
using System;
using Cyravex.Base.Services;
using Cyravex.Base.ValueObjects.PatchGroups;
using Cyravex.Undo;

namespace Cyravex.Base.Text
{
    public class UndoRedoTextAppComponent : IUndoRedoTextAppComponent
    {
        private readonly ITextAppComponent _textAppComponent;
        private readonly IUndoRedoService _undoRedo;

        public UndoRedoTextAppComponent(IUndoRedoService service, ITextAppComponent textAppComponent)
        {
            _undoRedo = service;
            _undoRedo.Manager.CurrentPatchGroupChanged += OnUndoRedoManagerCurrentPatchGroupChanged;
            _textAppComponent = textAppComponent;
        }

        /// <inheritdoc />
        public event Action<IPatchGroup> CurrentPatchGroupChanged;

        /// <inheritdoc />
        public string GetRedoText()
        {
            // Redo reads the manager's next group, while GetUndoText reads its current group.
            return GetTextFromPatchGroup(_undoRedo.Manager.NextPatchGroup);
        }

        /// <inheritdoc />
        public string GetTextFromPatchGroup(IStatePatchGroup<PatchGroupState> patchGroup)
        {
            // A missing group, a group without state or an empty text id yields an empty string;
            // only a set TextId is looked up through the text component.
            if (patchGroup?.State == null)
            {
                return string.Empty;
            }

            if (!string.IsNullOrEmpty(patchGroup.State.TextId))
            {
                return _textAppComponent.GetText(patchGroup.State.TextId);
            }

            return string.Empty;
        }

        /// <inheritdoc />
        public string GetUndoText()
        {
            return GetTextFromPatchGroup(_undoRedo.Manager.CurrentPatchGroup);
        }

        private void OnUndoRedoManagerCurrentPatchGroupChanged(IPatchGroup patchGroup)
        {
            CurrentPatchGroupChanged?.Invoke(patchGroup);
        }
    }
}
