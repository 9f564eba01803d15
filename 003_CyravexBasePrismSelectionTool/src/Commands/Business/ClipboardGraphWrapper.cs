using System.Collections.Generic;
using Cyravex.Base.Prism.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    /// <summary>
    /// A copied subgraph as it sits on the clipboard. Each paste takes its own copy of it.
    /// </summary>
    public class ClipboardGraphWrapper
    {
        private readonly IGraph _graph;

        public ClipboardGraphWrapper(IGraph graph)
        {
            _graph = graph;
        }

        /// <summary>
        /// The root nodes of the copied subgraph.
        /// </summary>
        public IEnumerable<INode> RootNodes
        {
            get { return _graph.RootNodes; }
        }

        /// <summary>
        /// Gives a new, repaired copy of the copied subgraph, so pasting twice inserts two independent graphs.
        /// </summary>
        public IGraph DeserializeGraph()
        {
            var graph = (ISolutionGraph) _graph.Clone();
            CloneGraphHelper.RepairGraphAfterClone(graph);
            return graph;
        }
    }
}
