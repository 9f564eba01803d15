/*
 * Message that carries a reference to a graph, which can be replaced after construction through
 * the public setter.
 */
using System.Diagnostics;
using Cyravex.Graph;
using Cyravex.Messaging;

namespace Cyravex.Business.SelectionTool.Messages
{
    [DebuggerDisplay("Graph={Graph}")]
    public class GraphMessage : Message
    {
        public GraphMessage(object sender, IGraph graph) : base(sender)
        {
            Graph = graph;
        }

        public IGraph Graph
        {
            get; set;
        }

        /// <summary>
        /// Exposes the name of the Graph property as a compile-time constant.
        /// </summary>
        public struct PropertyNames
        {
            public const string Graph = "Graph";
        }
    }
}
