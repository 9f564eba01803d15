using System;
using System.Collections.Generic;

namespace Cyravex.Algorithms
{
    /// <summary>
    /// Interface for hierarchical search algorithms.
    ///
    /// Provides configuration methods for search algorithms. They can be used to describe
    /// data structures. If they are not set correctly, a <see cref="NullReferenceException"/>
    /// might be thrown at some point while searching.
    /// </summary>
    /// <typeparam name="TSearch">Type that is used to describes 'nodes'.</typeparam>
    /// <typeparam name="TEnd">Type that is used to describes the search value.</typeparam>
    public interface IHierarchicalSearch<TSearch, TEnd>
    {
        /// <summary>
        /// Is used to iterate over all children of some 'node'.
        /// </summary>
        Func<TSearch, IEnumerable<TSearch>> Children { get; }

        /// <summary>
        /// Used to compare two 'nodes' for equality in all search steps.
        ///
        /// Example: Compare ids of classes rather than comparing the whole objects.
        /// </summary>
        Func<TSearch, TSearch, bool> AreEqual { get; set; }

        /// <summary>
        /// Used to compare 'node' and search value for equality.
        /// </summary>
        Func<TSearch, TEnd, bool> EndEquals { get; set; }

        /// <summary>
        /// Searches from one 'node' to the search value.
        /// </summary>
        IEnumerable<TSearch> SearchOutgoing(TSearch start, TEnd end);
    }
}
