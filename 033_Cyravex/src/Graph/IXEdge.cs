namespace Cyravex.Graph
{
    /// <summary>
    /// Edge between two <see cref="IXNode"/>s, which both hold it in their edge lists.
    /// </summary>
    public interface IXEdge : IEdge<IXNode>
    {
    }
}
