namespace Cyravex.Graph
{
    /// <summary>
    /// Graph of <see cref="INode"/>s joined by <see cref="IEdge"/>s.
    /// </summary>
    public interface IGraph : IGraph<IGraph, INode, IEdge>
    {
    }
}
