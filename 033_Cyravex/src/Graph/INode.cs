namespace Cyravex.Graph
{
    /// <summary>
    /// A graph element that the edges of a graph connect.
    /// </summary>
    public interface INode : IGraphElement
    {
    }
}
