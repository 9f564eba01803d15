/*
 * Undo and redo over patch groups of type TPatchGroup, with CanUndo and CanRedo flags, a settable
 * maximum group count and an event when the current group changes.
 */
using System;

namespace Cyravex.Undo
{
	public interface IUndoRedoManager<TPatchGroup>
		where TPatchGroup : IPatchGroup
	{
		#region Events

		event Action<TPatchGroup> CurrentPatchGroupChanged;

		#endregion

		#region Properties

		bool CanRedo { get; }

		bool CanUndo { get; }

		TPatchGroup CurrentPatchGroup { get; }

		int MaxPatchGroupCount { get; set; }

		#endregion

		#region Methods

		void AddPatchGroup(TPatchGroup patchGroup);

		void Clear();

		void ClearRedoPatchGroups();

		void Redo();

		void Undo();

		#endregion
	}
}
