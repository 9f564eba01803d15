using System;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.Undo
{

    /// <summary>
    /// This class manages undo / redo actions or sequences
    /// actions are storage in patchgroups.
    /// </summary>
    /// <typeparam name="TPatchGroup">
    ///  Represents a group of undo / redo actions.
    /// </typeparam>
    public class UndoRedoManager<TPatchGroup> : ISupportsUndoRedo, IDisposable, IUndoRedoManager<TPatchGroup>
    where TPatchGroup : IPatchGroup
    {
        /// <summary>
        /// With this constructor MaxPatchGroupCount stays 0, so AddPatchGroup never trims the
        /// history.
        /// </summary>
        public UndoRedoManager()
        {
        }

        /// <summary>
        /// The property setter throws UndoRedoManagerException for values below 1.
        /// </summary>
        public UndoRedoManager(int maxPatchGroupCount)
        {
            MaxPatchGroupCount = maxPatchGroupCount;
        }

        private int _maxPatchGroupCount;
        /// <summary>
        /// Index of the group that was applied last. -1 means nothing is applied: either the list
        /// is empty or every group has been undone.
        /// </summary>
        private int _patchGroupPosition = -1;

        private readonly IList<TPatchGroup> _patchGroups = new List<TPatchGroup>();

        public event Action<TPatchGroup> CurrentPatchGroupChanged;

        

        /// <summary>
        /// Adds a patchgroup
        /// </summary>
        /// <param name="patchGroup">A patchgroup</param>
        public void AddPatchGroup(TPatchGroup patchGroup)
        {
            // A group that is already in the list is ignored, so one instance never occupies two
            // positions.
            if (_patchGroups.Contains(patchGroup))
            {
                return;
            }

            // Adding a group after an undo discards the groups that could have been redone, which
            // keeps the history linear.
            if (_patchGroupPosition < (_patchGroups.Count - 1))
            {
                ClearRedoPatchGroups();
            }
            // Trimming only happens when a maximum was set. Example: max 3 and three groups at
            // position 2. The first group is removed, position becomes 1, and the new group lands
            // at index 2.
            if (0 < MaxPatchGroupCount)
            {
                if (_patchGroups.Count >= MaxPatchGroupCount)
                {
                    RemoveFirstPatchGroup();
                }
            }
            _patchGroups.Add(patchGroup);
            // The new group becomes current, so it is the next one to undo.
            _patchGroupPosition = _patchGroups.Count - 1;
            CurrentPatchGroupChanged?.Invoke(CurrentPatchGroup);
        }

        /// <summary>
        /// Gets a value that indicates whether a redo is possible.
        /// </summary>
        public bool CanRedo
        {
            get { return 0 < _patchGroups.Count && _patchGroupPosition < _patchGroups.Count - 1; }
        }

        /// <summary>
        /// Gets a value that indicates whether an undo is possible.
        /// </summary>
        public bool CanUndo
        {
            get { return 0 < _patchGroups.Count && 0 <= _patchGroupPosition; }
        }

        /// <summary>
        /// Clears the managed patchgroups
        /// </summary>
        public void Clear()
        {
            // Every group is disposed before the list is emptied.
            _patchGroupPosition = -1;
            foreach (var patchGroup in _patchGroups)
            {
                patchGroup.Dispose();
            }
            _patchGroups.Clear();
        }

        /// <summary>
        /// Removes all patchgroups of which the action was already undone.
        /// </summary>
        public void ClearRedoPatchGroups()
        {
            // Walks backwards from the last index down to position + 1. At position -1 this
            // removes every group.
            for (var i = _patchGroups.Count - 1; i > _patchGroupPosition; i--)
            {
                var patchGroup = _patchGroups[i];
                _patchGroups.Remove(patchGroup);
            }
        }

        /// <summary>
        /// Gets the current patchgroup.
        /// </summary>
        public TPatchGroup CurrentPatchGroup
        {
            get
            {
                if (_patchGroups.Any())
                {
                    if (0 <= _patchGroupPosition)
                    {
                        return _patchGroups[_patchGroupPosition];
                    }
                    // At position -1 with groups present, this returns the first group, which is
                    // the next redo candidate rather than an applied one.
                    return _patchGroups[0];
                }
                return default(TPatchGroup);
            }
        }

        /// <summary>
        /// Decrements the current position of a patchgroup.
        /// </summary>
        private void DecrementPatchGroupPosition()
        {
            if (0 < _patchGroups.Count)
            {
                if (0 <= _patchGroupPosition)
                {
                    // Position never goes below -1.
                    _patchGroupPosition--;
                }
            }
        }

        /// <summary>
        /// Increments the current position of a patchgroup.
        /// </summary>
        private void IncrementPatchGroupPosition()
        {
            // Position never goes past the last index.
            if (_patchGroups.Count - 1 > _patchGroupPosition)
            {
                _patchGroupPosition++;
            }
        }

        /// <summary>
        /// Gets or sets the maximal patchroup count. 
        /// </summary>
        /// <exception cref="UndoRedoManagerException"></exception>
        public int MaxPatchGroupCount
        {
            get { return _maxPatchGroupCount; }
            set
            {
                // Zero and negative values are rejected, so once a limit is set it cannot be
                // switched off through this property.
                if (1 > value)
                {
                    throw new UndoRedoManagerException("MaxPatchGroupCount must not be smaller than 1");
                }
                _maxPatchGroupCount = value;
            }
        }

        /// <summary>
        /// Gets the next patchgroup. If no next patchgroup exists return null
        /// </summary>
        public TPatchGroup NextPatchGroup
        {
            get
            {
                if (_patchGroups.Any())
                {
                    // At position -1 this yields index 0.
                    if (_patchGroups.Count > (_patchGroupPosition + 1))
                    {
                        return _patchGroups[_patchGroupPosition + 1];
                    }
                }

                return default(TPatchGroup);
            }
        }

        /// <summary>
        /// Redoes an action or an action sequence.
        /// </summary>
        public void Redo()
        {
            if (CanRedo)
            {
                // The group is captured before moving, so the event fires only when the current
                // reference actually changes.
                var previousPatchGroup = CurrentPatchGroup;
                IncrementPatchGroupPosition();
                // Runs the actions of the group at the new position.
                CurrentPatchGroup.CallPatchActions();
                if (previousPatchGroup != null && !ReferenceEquals(previousPatchGroup, CurrentPatchGroup))
                {
                    CurrentPatchGroupChanged?.Invoke(CurrentPatchGroup);
                }
            }
        }

        /// <summary>
        /// Removes the first patchgroup and decrements the position in the list
        /// </summary>
        private void RemoveFirstPatchGroup()
        {
            if (0 < _patchGroups.Count)
            {
                // Removing index 0 shifts every later index down by one. Decrementing the position
                // keeps it on the same group.
                _patchGroups.RemoveAt(0);
                DecrementPatchGroupPosition();
            }
        }

        /// <summary>
        /// Undoes an action or an action sequence.
        /// </summary>
        public void Undo()
        {
            if (CanUndo)
            {
                var previousPatchGroup = CurrentPatchGroup;
                var patchGroup = CurrentPatchGroup;
                // Inverse actions run on the current group before the position moves back.
                patchGroup.CallPatchInverseActions();
                DecrementPatchGroupPosition();
                // Undoing the only applied group moves position to -1, but CurrentPatchGroup then
                // still returns index 0, the same reference, so no event is raised.
                if (previousPatchGroup != null && !ReferenceEquals(previousPatchGroup, CurrentPatchGroup))
                {
                    CurrentPatchGroupChanged?.Invoke(CurrentPatchGroup);
                }
            }
        }

        /// <summary>
        /// Disposes every managed group through Clear.
        /// </summary>
        public void Dispose()
        {
            Clear();
        }
    }

    /// <summary>
    /// A exception which might be thrown in the undoredo manager namespace
    /// </summary>
    [Serializable]
    public class UndoRedoManagerException : Exception
    {
        public UndoRedoManagerException()
        {
        }

        public UndoRedoManagerException(string message) : base(message)
        {
        }

        public UndoRedoManagerException(string message, Exception inner) : base(message, inner)
        {
        }

        protected UndoRedoManagerException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }
}
