using System.Collections.Generic;

namespace Cyravex.Collections.Generic
{
    /// <summary>
    /// Interface for a tree node that can be added in a tree structure.
    /// </summary>
    public interface ITreeNode<T>
    {
        /// <summary>
        /// Gets or sets this node's parent.
        /// </summary>
        ITreeNode<T> Parent { get; set; }

        /// <summary>
        /// Gets or sets this node's value.
        /// </summary>
        T Value { get; set; }

        /// <summary>
        /// Gets this node's children in sequential order.
        /// </summary>
        IEnumerable<ITreeNode<T>> Children { get; }

        /// <summary>
        /// Wraps a value in a new node and adds it as a child.
        /// </summary>
        /// <param name="item">Value to add.</param>
        /// <returns>Node containing <paramref name="item"/> added as child.</returns>
        ITreeNode<T> AddChild(T item);

        /// <summary>
        /// Adds an existing node as a new child node.
        /// </summary>
        /// <param name="node">Node to add.</param>
        void AddChild(ITreeNode<T> node);

        /// <summary>
        /// Removes a child node with a specified value.
        /// </summary>
        void RemoveChild(T item);

        /// <summary>
        /// Removes all child nodes.
        /// </summary>
        void RemoveChildren();
    }
}
