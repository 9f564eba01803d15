using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Graph;

namespace Cyravex.Business.SelectionTool.Model
{
    /// <summary>
    ///     Contains some helper methods to work with SolutionGraph.
    /// </summary>
    public static class SolutionHelper
    {
        /// <summary>
        ///     Adds a article container to a specific solution.
        /// </summary>
        /// <param name="graph">The solution graph in which the container is integrated.</param>
        /// <param name="solution">The solution where to add the article container.</param>
        /// <param name="container">The article container to add.</param>
        /// <exception cref="ArgumentNullException"> if graph or solution or container are null.</exception>
        /// <exception cref="SolutionGraphException"> if solution does not exists, or container exists.</exception>
        public static void AddArticleContainer(ISolutionGraph graph, Solution solution, ArticleContainer container)
        {
            // Arguments are checked before the graph is queried, so a null argument raises
            // ArgumentNullException rather than a graph error.
            AssertIsGraph(graph);
            AssertIsSolution(solution);
            AssertIsArticleContainer(container);
            // The solution must already be in the graph. Otherwise the container would be added as
            // a node with no parent edge.
            if (!graph.Exists(solution)) throw new SolutionGraphException("missing solution");

            // A container may be added only once. A second call with the same container is
            // rejected instead of being silently merged.
            if (graph.Exists(container))
                throw new SolutionGraphException("container exists");

            // The node is added before the edge so that both ends of the association exist when
            // the edge is created.
            graph.AddNode(container);
            AddAssociationIfMissing(graph, solution, container);
        }

        /// <summary>
        /// Adds a network as a direct child of the solution. GetNetworks later finds it through
        /// this association.
        /// </summary>
        public static void AddNetwork(ISolutionGraph graph, Solution solution, Network.Network network)
        {
            AssertIsGraph(graph);
            AssertIsSolution(solution);
            AssertIsNetwork(network);
            // The same order of checks as the other Add methods: arguments, then parent existence,
            // then duplicate.
            if (!graph.Exists(solution)) throw new SolutionGraphException("missing solution");

            if (graph.Exists(network))
                throw new SolutionGraphException("network exists");

            graph.AddNode(network);
            graph.AddEdge(new IdentifiableAssociation
            {
                Source = solution,
                Target = network
            });
        }

        /// <summary>
        /// Adds an order delta node under the solution. It follows the same rules as
        /// AddArticleContainer: the parent must exist and the delta must be new.
        /// </summary>
        public static void AddOrderDelta(ISolutionGraph graph, Solution solution, OrderDelta orderDelta)
        {
            AssertIsGraph(graph);
            AssertIsSolution(solution);
            AssertIsOrderDelta(orderDelta);
            if (!graph.Exists(solution)) throw new SolutionGraphException("missing solution");

            if (graph.Exists(orderDelta))
                throw new SolutionGraphException("orderDelta exists");

            graph.AddNode(orderDelta);
            AddAssociationIfMissing(graph, solution, orderDelta);
        }

        /// <summary>
        ///     Adds project to a specific solution or project.
        /// </summary>
        /// <param name="graph">The solution graph in which the container is integrated.</param>
        /// <param name="parent">The solution or parent project where to add the project.</param>
        /// <param name="project">The project to add.</param>
        /// <exception cref="ArgumentNullException"> if graph or solution or project are null.</exception>
        /// <exception cref="SolutionGraphException"> if solution does not exists, or project exists.</exception>
        public static void AddProject(this ISolutionGraph graph, Project parent, Project project)
        {
            // Any Project can act as the parent, so projects can be nested or attached directly to
            // a Solution.
            AssertIsGraph(graph);
            AssertIsParent(parent);
            AssertIsProject(project);
            if (!graph.Exists(parent)) throw new SolutionGraphException("missing solution");

            if (graph.Exists(project))
                throw new SolutionGraphException("solution exists");

            graph.AddNode(project);
            // The parent-child edge is what GetProjects and GetParentProjects traverse later.
            AddAssociationIfMissing(graph, parent, project);
        }

        /// <summary>
        ///     Adds a new solution.
        /// </summary>
        /// <param name="graph">The solution graph in which the container is integrated.</param>
        /// <param name="solution">The solution to add.</param>
        /// <exception cref="ArgumentNullException"> if graph or solution are null.</exception>
        /// <exception cref="SolutionGraphException"> if solution already exists.</exception>
        public static void AddSolution(ISolutionGraph graph, Solution solution)
        {
            AssertIsGraph(graph);
            AssertIsSolution(solution);

            // A graph holds at most one Solution. Any existing Solution blocks the add, even one
            // that differs from the argument.
            if (graph.Exists(element => element is Solution))
                throw new SolutionGraphException("solution already exists");

            // Uses Add rather than AddNode, so the solution becomes a root with no parent edge.
            graph.Add(solution);
        }

        /// <summary>
        ///     Gets an article container of given type, if any.
        /// </summary>
        /// <param name="graph">The solution graph in which the container is integrated.</param>
        /// <param name="containerType">The type of the requested article container.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"> if graph is null.</exception>
        public static ArticleContainer GetArticleContainer(ISolutionGraph graph, string containerType)
        {
            AssertIsGraph(graph);
            // Both null and an empty string are rejected with ArgumentNullException.
            AssertIsContainerType(containerType);
            // Returns the first container whose type matches exactly, or null when none matches.
            // Throws SolutionGraphException when the graph has no solution.
            return GetArticleContainers(graph).FirstOrDefault(ac => ac.ContainerType == containerType);
        }

        /// <summary>
        ///     Gets all article containers of a given solution.
        /// </summary>
        /// <param name="graph">The solution graph in which the container is integrated.</param>
        /// <param name="solution">The solution to search in.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException">if graph is null.</exception>
        /// <exception cref="SolutionGraphException">if solution does not exists.</exception>
        public static IEnumerable<ArticleContainer> GetArticleContainers(this ISolutionGraph graph,
            Solution solution = null)
        {
            AssertIsGraph(graph);

            // With no solution given, the graph's own solution is used, so callers with a
            // single-solution graph can omit it.
            if (solution == null) solution = graph.GetSolution();

            // Without any solution there is no parent to search under, so this throws instead of
            // returning an empty sequence.
            if (solution == null) throw new SolutionGraphException("solution could not be found");

            // Only direct children are returned; containers nested deeper are not included.
            return graph.GetDirectChildren<ArticleContainer>(solution);
        }

        /// <summary>
        /// Gets business object and references to this object.
        /// </summary>
        /// <param name="solutionGraph"></param>
        /// <param name="businessId"></param>
        /// <returns></returns>
        public static T GetBusinessObject<T>(ISolutionGraph solutionGraph, string businessId) where T : IIdentifiable<string>
        {
            // A null graph gives default(T), null for reference types, instead of throwing.
            if(solutionGraph == null)
                return default(T);

            // The single id is wrapped in a list so the bulk lookup is reused. The first hit comes
            // from the identifiables before the associations.
            return GetBusinessObjects<T>(solutionGraph, new List<string> {businessId}).FirstOrDefault();
        }

        /// <summary>
        /// Gets business objects and references to this object.
        /// </summary>
        /// <param name="solutionGraph"></param>
        /// <param name="businessIds"></param>
        /// <returns></returns>
        public static IEnumerable<T> GetBusinessObjects<T>(ISolutionGraph solutionGraph, IEnumerable<string> businessIds)
            where T : IIdentifiable<string>
        {
            var bos = new List<T>();
            // A null graph yields an empty list, never null, so callers can enumerate the result
            // directly.
            if (solutionGraph == null)
                return bos;

            // The ids are materialised once, so a lazy sequence is enumerated only a single time.
            // A null sequence counts as empty.
            List<string> ids = businessIds?.ToList() ?? new List<string>();
            // With no ids the graph is not queried at all.
            if(!ids.Any())
                return bos;

            // The objects themselves come first in the result, followed by the associations that
            // reference them. Callers taking the first element rely on this order.
            bos.AddRange(solutionGraph.GetIdentifiables<T>(ids).ToList());
            bos.AddRange(solutionGraph.GetIdentifiableAssociations<T>(ids).ToList());

            return bos;
        }

        /// <summary>
        /// Returns the project with name sorted first, or the solution.
        /// </summary>
        /// <param name="solutionGraph"></param>
        /// <returns></returns>
        public static Project GetDefaultProject(this ISolutionGraph solutionGraph)
        {
            // The graph must not be null here. There is no argument check, so a null graph throws
            // NullReferenceException.
            Solution solution = solutionGraph.GetSolution();
            if (solution == null)
                return null;

            // Projects are ordered by Name, so with projects "B" and "A" the result is "A". With
            // no projects the solution itself is returned, which works because Solution is usable
            // as a Project.
            return solutionGraph.GetProjects(solution).OrderBy(p => p.Name).FirstOrDefault() ?? solution;
        }

        /// <summary>
        ///     Gets all networks of a given solution.
        /// </summary>
        /// <param name="graph">The solution graph in which this network is integrated.</param>
        /// <param name="solution">The solution to search for networks</param>
        /// <exception cref="ArgumentNullException">if graph or solution are null</exception>
        /// <returns>A list of networks that are integrated in the given solution.</returns>
        public static IEnumerable<Network.Network> GetNetworks(this ISolutionGraph graph, Solution solution)
        {
            AssertIsGraph(graph);
            AssertIsSolution(solution);

            // Only networks attached directly to this solution are returned.
            return graph.GetDirectChildren<Network.Network>(solution);
        }

        /// <summary>
        ///     Gets all parent projects of a given project.
        /// </summary>
        /// <param name="graph">The solution graph in which the container is integrated.</param>
        /// <param name="project">The project to search for projects.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"> if graph or project are null.</exception>
        public static IEnumerable<Project> GetParentProjects(ISolutionGraph graph, Project project)
        {
            AssertIsGraph(graph);
            AssertIsProject(project);

            // Returns the Project parents of this project, which may include the Solution it hangs
            // under.
            return graph.GetParents<Project>(project);
        }

        /// <summary>
        ///     Gets all projects of a given project.
        /// </summary>
        /// <param name="graph">The solution graph in which the container is integrated.</param>
        /// <param name="project">The project to search for projects.</param>
        /// <exception cref="ArgumentNullException"> if graph or project are null.</exception>
        public static IEnumerable<Project> GetProjects(this ISolutionGraph graph, Project project)
        {
            AssertIsGraph(graph);
            AssertIsProject(project);

            // Only the immediate child projects are returned; deeper nesting must be walked by the
            // caller.
            return graph.GetDirectChildren<Project>(project);
        }

        /// <summary>
        ///     Gets the main solution.
        /// </summary>
        /// <param name="graph">The solution graph in which the container is integrated</param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"> if graph is null.</exception>
        public static Solution GetSolution(ISolutionGraph graph)
        {
            AssertIsGraph(graph);
            return graph.GetSolution();
        }

        #region Helper Methods

        private static void AddAssociationIfMissing(ISolutionGraph graph, INode source, INode target)
        {
            // Checking first keeps at most one association per source and target pair.
            if (!graph.ExistsEdge(source, target))
                graph.AddEdge(new IdentifiableAssociation
                {
                    Source = source,
                    Target = target
                });
        }

        #region asserts


        private static void AssertIsArticleContainer(ArticleContainer container)
        {
            if (container == null) throw new ArgumentNullException(nameof(container));
        }

        private static void AssertIsContainerType(string containerType)
        {
            // The empty string is treated like null so that a lookup by "" never runs.
            if (string.IsNullOrEmpty(containerType)) throw new ArgumentNullException(nameof(containerType));
        }

        private static void AssertIsGraph(ISolutionGraph graph)
        {
            if (graph == null) throw new ArgumentNullException(nameof(graph));
        }

        private static void AssertIsNetwork(Network.Network network)
        {
            if (network == null) throw new ArgumentNullException(nameof(network));
        }

        private static void AssertIsOrderDelta(OrderDelta orderDelta)
        {
            if (orderDelta == null) throw new ArgumentNullException(nameof(orderDelta));
        }

        private static void AssertIsParent(Project parent)
        {
            if (parent == null) throw new ArgumentNullException(nameof(parent));
        }

        private static void AssertIsProject(Project project)
        {
            if (project == null) throw new ArgumentNullException(nameof(project));
        }

        private static void AssertIsSolution(Solution solution)
        {
            if (solution == null) throw new ArgumentNullException(nameof(solution));
        }

        #endregion

        #endregion
    }
}
