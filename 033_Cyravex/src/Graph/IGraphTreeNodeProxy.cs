/*
 * Tree view over graph nodes: each proxy wraps a node and its child proxies.
 */
namespace Cyravex.Graph
{
    using System.Collections.Generic;

    public interface IGraphTreeNodeProxy
    {
        IEnumerable<IGraphTreeNodeProxy> Children { get; }

        INode Node { get; }
    }
}
