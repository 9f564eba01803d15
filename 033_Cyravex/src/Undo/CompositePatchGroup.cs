using System.Collections.Generic;

namespace Cyravex.Undo
{
    /// <summary>
    /// Represents a patch group that contains other patch groups that need to execute simultaneously.
    /// </summary>
    public class CompositePatchGroup : IPatchGroup
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of <see cref="CompositePatchGroup"/>.
        /// </summary>
        public CompositePatchGroup()
        {
            PatchGroups = new List<IPatchGroup>();
        }

        #endregion // Constructors

        public IList<IPatchGroup> PatchGroups { get; private set; }

        #region IDisposable

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        public void Dispose()
        {
            // Removes the child groups without disposing them.
            PatchGroups.Clear();
        }

        #endregion // IDisposable

        #region IPatchGroup

        /// <summary>
        /// Children run in list order.
        /// </summary>
        public void CallPatchActions()
        {
            foreach (IPatchGroup patchGroup in PatchGroups)
            {
                patchGroup.CallPatchActions();
            }
        }

        /// <summary>
        /// Inverse actions also run in list order, not in reverse.
        /// </summary>
        public void CallPatchInverseActions()
        {
            foreach (IPatchGroup patchGroup in PatchGroups)
            {
                patchGroup.CallPatchInverseActions();
            }
        }

        #endregion IPatchGroup

    }
}
