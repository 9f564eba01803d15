/*
 * Keeps an ordered list of patches, rooted at the first one added, and runs them as a unit. Later
 * patches must name a parent already in the list and are placed directly after it.
 * CallPatchActions walks the list forward and CallPatchInverseActions walks it backward, skipping
 * patches that lack the matching action.
 */
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.Undo
{
    public class PatchGroup<TPatchValue> : IPatchGroup
    {
        protected readonly IList<AbstractPatch<TPatchValue>> _patches = new List<AbstractPatch<TPatchValue>>();

        public void AddPatch(AbstractPatch<TPatchValue> patch)
        {
            // The first patch needs no parent and becomes the root.
            if (!_patches.Any())
            {
                _patches.Add(patch);

                return;
            }

            if (null == patch.Parent)
            {
                throw new PatchGroupException("try to add initial patch with existing patches");
            }

            var parent = _patches.FirstOrDefault(p => p == patch.Parent);
            if (null == parent)
            {
                throw new PatchGroupException("parent not in patches list");
            }

            // Example: with [A, B, C] and a new patch D whose parent is A, D goes in at index 1,
            // giving [A, D, B, C].
            var indexOfParent = _patches.IndexOf(parent) + 1;

            if (indexOfParent > _patches.Count)
            {
                _patches.Add(patch);
            }
            else
            {
                _patches.Insert(indexOfParent, patch);
            }
        }

        public void AddPatches(IEnumerable<AbstractPatch<TPatchValue>> patches)
        {
            foreach (var patch in patches)
            {
                AddPatch(patch);
            }
        }

        public void CallPatchActions()
        {
            foreach (var patch in _patches)
            {
                if (patch.HasAction)
                {
                    patch.Action();
                }
            }
        }

        public void CallPatchInverseActions()
        {
            foreach (var patch in _patches.Reverse())
            {
                if (patch.HasInverseAction)
                {
                    patch.InverseAction();
                }
            }
        }

        public AbstractPatch<TPatchValue> GetLastPatch()
        {
            // Returns null for an empty group rather than throwing.
            return _patches.Count == 0 ? null : _patches[_patches.Count - 1];
        }

        public int PatchCount { get { return _patches.Count; } }

        public IEnumerable<AbstractPatch<TPatchValue>> Patches { get { return _patches; } }

        public void Dispose()
        {
            // Each patch is disposed before the list is cleared, so the group can be filled again
            // from scratch.
            foreach (var patch in Patches)
            {
                patch.Dispose();
            }

            _patches.Clear();
        }
    }
}
