/*
 * Attaches articles, order deltas and transmission media as new nodes under an article container
 * in a solution graph, and reads those linked nodes back. Each add method validates its arguments
 * and makes sure the container is in the graph, optionally creating it under the graph's solution.
 * It then rejects a child that is already present, adds the node, and adds a container-to-child
 * edge only if that edge is missing. Reads follow the container's outgoing edges and filter the
 * targets by type.
 */
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Graph;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.Business.SelectionTool.Model.Helper
{
    public class ArticleContainerHelper
    {
        /// <summary>
        /// With createContainer true, a missing container is added first. With false, it must
        /// already exist, or a SolutionGraphException is thrown before any article is touched.
        /// </summary>
        public static void AddArticles(ISolutionGraph graph, ArticleContainer articleContainer, Article[] articles, bool createContainer = true)
        {
            if (null == graph)
                throw new ArgumentNullException("graph");

            if (null == articleContainer)
                throw new ArgumentNullException("articleContainer");

            if (null == articles)
                throw new ArgumentNullException("articles");

            bool exists = graph.Exists(articleContainer);

            if (!createContainer && !exists)
                throw new SolutionGraphException("article Container does not exist");

            if (createContainer && !exists)
                SolutionHelper.AddArticleContainer(graph, SolutionHelper.GetSolution(graph), articleContainer);

            // Articles are added one by one, so a null or already present element throws only
            // after earlier elements and their edges are in the graph. For [a, null, b], a stays
            // added and b is never reached.
            foreach (Article article in articles)
            {
                if (null == article)
                    throw new SolutionGraphException("elements of article must not be null");

                if (graph.Exists(article))
                    throw new SolutionGraphException("article does exist");

                graph.AddNode(article);

                if (!graph.ExistsEdge(articleContainer, article))
                    graph.AddEdge(SolutionFactory.CreateIdentifiableAssociation(articleContainer, article));
            }
        }

        /// <summary>
        /// Unlike the other add methods, this never creates the container, which must already be in
        /// the graph. The edge is built directly instead of through SolutionFactory.
        /// </summary>
        public static void AddOrderDelta(ISolutionGraph graph, ArticleContainer articleContainer, OrderDelta orderDelta)
        {
            if (null == graph)
                throw new ArgumentNullException("graph");

            if (null == articleContainer)
                throw new ArgumentNullException("articleContainer");

            if (null == orderDelta)
                throw new ArgumentNullException("orderDelta");

            if (!graph.Exists(articleContainer))
                throw new SolutionGraphException("missing solution");

            if (graph.Exists(orderDelta))
                throw new SolutionGraphException("orderDelta exists");

            graph.AddNode(orderDelta);

            if (!graph.ExistsEdge(articleContainer, orderDelta))
                graph.AddEdge(new IdentifiableAssociation() { Source = articleContainer, Target = orderDelta });
        }

        /// <summary>
        /// Follows the same flow as AddArticles for a single medium. The container check runs
        /// before the medium check, so with createContainer true the container may be added even
        /// when the medium then turns out to exist and throws.
        /// </summary>
        public static void AddTransmissionMedium(ISolutionGraph graph, ArticleContainer articleContainer, ITransmissionMedium transmissionMedium, bool createContainer = true)
        {
            if (null == graph)
                throw new ArgumentNullException("graph");

            if (null == articleContainer)
                throw new ArgumentNullException("articleContainer");

            if (null == transmissionMedium)
                throw new ArgumentNullException("transmissionMedium");

            bool exists = graph.Exists(articleContainer);

            if (!createContainer && !exists)
                throw new SolutionGraphException("article Container does not exist");

            if (createContainer && !exists)
                SolutionHelper.AddArticleContainer(graph, SolutionHelper.GetSolution(graph), articleContainer);

            if (graph.Exists(transmissionMedium))
                throw new SolutionGraphException("transmissionMedium does exist");

            graph.AddNode(transmissionMedium);

            if (!graph.ExistsEdge(articleContainer, transmissionMedium))
                graph.AddEdge(SolutionFactory.CreateIdentifiableAssociation(articleContainer, transmissionMedium));
        }

        public static IEnumerable<T> GetArticles<T>(ISolutionGraph graph, ArticleContainer articleContainer, bool includeOrderOnly = false)
           where T : Article
        {
            if (null == graph)
                throw new ArgumentNullException("graph");

            if (null == articleContainer)
                throw new ArgumentNullException("articleContainer");

            // Keeps targets typed Article by name or by runtime type and drops OrderDelta-typed
            // nodes. The cast to T discards other Article subtypes, and duplicates are removed.
            // The query is lazy and reads the graph each time it is enumerated.
            return graph.GetNodesFromOutgoingEdges(articleContainer, AggregationType.Target)
                        .Where(node => (node.Type == "Article" ||
                                        node is Article) &&
                                       node.Type != "OrderDelta" &&
                                       (!includeOrderOnly || !node.IsOrderOnly()))
                        .OfType<T>()
                        .Select(item => item)
                        .Distinct();
        }

        public static IEnumerable<OrderDelta> GetOrderDeltas(ISolutionGraph graph, ArticleContainer articleContainer)
        {
            if (null == graph)
                throw new ArgumentNullException("graph");

            if (null == articleContainer)
                throw new ArgumentNullException("articleContainer");

            // Unlike GetArticles, this relies on the typed graph query alone, with no extra
            // filtering.
            return graph.GetNodesFromOutgoingEdges<OrderDelta>(articleContainer);
        }
    }
}
