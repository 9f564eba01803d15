namespace Cyravex.Graph.GraphPathValues
{
    public class NodeContext
    {
        /// <summary>
        /// By default the node type is included and no property is added.
        /// </summary>
        public NodeContext(INode node, bool includeType = true, string property = null)
        {
            Node = node;
            Property = property;
            IncludeType = includeType;
        }

        /// <summary>
        /// Includes the type of the node as query parameter in the graph path.
        /// </summary>
        /// <remarks>
        /// Should only be disabled if the <see cref="Property"/> uniquely identifies the node.
        /// </remarks>
        public bool IncludeType { get; set; }
        /// <summary>
        /// The node from which to generate a graph path.
        /// </summary>
        public INode Node { get; set; }
        /// <summary>
        /// Includes the property-value combination as query parameter in the graph path.
        /// </summary>
        /// <remarks>
        /// Only properties with immutable values should be included.
        /// </remarks>
        public string Property { get; set; }
    }
}
