using System;
using System.Collections.Generic;

namespace Cyravex.Collections.Concurrent
{
    /// <summary>
    /// Interface for lists that can be locked and thus
    /// synchronized to allow concurrent read access.
    /// </summary>
    public interface IMutableList<T> : IList<T>, IDisposable
    {
        /// <summary>
        /// Locks the list to enable its synchronization.
        /// Once locked, the only method to modify the list's
        /// content is setting <see cref="Locked"/> to true.
        /// </summary>
        bool Locked { get; set; }

        /// <summary>
        /// Generates a clone of the list itself (containing the same element references)
        /// and replaces the original list variable with the newly generated list.
        /// It's actually not synchronized but rather we
        /// only provide a new variable to point to. It's pretty important to not force
        /// an application thread to sleep because of list synchronization!
        /// 
        /// The synchronization method can only be called if the list is <see cref="Locked"/>.
        /// </summary>
        void Synchronize();
    }
}
