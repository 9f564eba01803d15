using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.Commands.Exceptions;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    /// <summary>
    /// Add subgraphs with additional connections between them.
    /// Sample: add subgraph <see cref="Device"/> with subgraph <see cref="Article"/> and <see cref="Device"/> with subgraph <see cref="Article"/>. 
    ///         Connect the two articles by a new connection.
    /// </summary>
    public class AddConnectedSubGraphsCommand : AddSubGraphsCommand
    {
        #region CONSTRUCTION

        public AddConnectedSubGraphsCommand()
        {
            Connections = new List<IdentifiableAssociation>();
        }

        #endregion //CONSTRUCTION

        #region COMMAND PARAMETER

        /// <summary>
        /// Connections between added subgraphs and the solution graph, the subgraphs or other subgraphs.
        /// Each connection must have a source and target that already exists or will be added by another subgraph (<see cref="AddSubGraphsCommand.SubGraphMetaInfos"/>).
        /// Connections to parts of subgraphs (children) are not allowed. A graph is not allowed to reference its parts.
        /// </summary>
        public IList<IdentifiableAssociation> Connections { get; private set; }

        #endregion //COMMAND PARAMETER

        #region OVERRIDES

        /// <summary>
        /// Each connection must have both ends present in the solution or in one of the added
        /// subgraphs, and must not itself exist yet; the base checks run only after all connections
        /// pass.
        /// </summary>
        protected override bool CheckExecuteParameter()
        {
            foreach (var connection in Connections)
            {
                if (null == connection)
                    throw new CommandException("Connection is null.");
                if (null == connection.Source)
                    throw new CommandException("Source is null.");
                if (null == connection.Target)
                    throw new CommandException("Target is null.");
                if (!Exists(connection.Source))
                    throw new CommandException("Source does not exist.");
                if (!Exists(connection.Target))
                    throw new CommandException("Target does not exist.");
                if (Exists(connection))
                    throw new CommandException("Connection already exists.");
            }

            return base.CheckExecuteParameter();
        }

        private bool Exists(IIdentifiable<string> identifiable)
        {
            // The solution graph is searched together with every subgraph about to be added, so
            // connections may point at nodes that do not exist yet.
            return SubGraphMetaInfos.Select(s => s.SubGraph)
                .Concat(Enumerable.Repeat(SolutionGraph, 1))
                .Any(g => g.ExistsIdentifiable(identifiable));
        }

        /// <summary>
        /// Edges are added only after the subgraphs are in the graph, because their ends may come
        /// from those subgraphs.
        /// </summary>
        protected override IEnumerable<IIdentifiable<string>> OnSubGraphsAdded()
        {
            var graph = (IGraph)SolutionGraph;

            foreach (var connection in Connections)
            {
                graph.AddEdge(connection);
            }

            return base.OnSubGraphsAdded();
        }

        #endregion //OVERRIDES
    }
}
