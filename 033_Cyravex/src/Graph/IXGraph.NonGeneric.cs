namespace Cyravex.Graph
{
    /// <summary>
    /// Graph of <see cref="IXNode"/>s joined by <see cref="IXEdge"/>s.
    /// </summary>
    public interface IXGraph : IXGraph<IXGraph, IXNode, IXEdge>
    {
    }
}
