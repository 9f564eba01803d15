/*
 * Compares two graphs for test assertions and throws GraphAssertException on a mismatch. The
 * non-generic version checks the node and edge counts and then compares nodes and edges by
 * position through GraphElementAssert. The generic version matches each expected node in actual by
 * Equals and compares their properties, and then matches edges by Equals alone. A non-empty
 * message replaces the built-in text for count failures.
 */
using System;
using System.Linq;
using Cyravex.Graph;

namespace Cyravex.Test
{
    public static class GraphAssert
    {
        /// <summary>
        /// Materialises nodes and edges once, so counting and positional access work on stable
        /// lists.
        /// </summary>
        public static void AreEqual(IGraph expected, IGraph actual, string message = null)
        {
            var expectedNodes = expected.Nodes.ToList();
            var actualNodes = actual.Nodes.ToList();
            var expectedEdges = expected.Edges.ToList();
            var actualEdges = actual.Edges.ToList();

            // Count checks come first, so the element comparison below never indexes past the end
            // of actual.
            if (expectedNodes.Count != actualNodes.Count) {
                if (string.IsNullOrEmpty(message)) {
                    throw new GraphAssertException("differen number of nodes");
                }

                throw new GraphAssertException(message);
            }

            if (expectedEdges.Count != actualEdges.Count) {
                if (string.IsNullOrEmpty(message)) {
                    throw new GraphAssertException("differen number of edges");
                }

                throw new GraphAssertException(message);
            }

            // Nodes are paired by index, so the same nodes in a different order count as
            // different.
            for (int i = 0; i < expectedNodes.Count; i++) {
                try {
                    GraphElementAssert.AreEqual(expectedNodes[i], actualNodes[i]);
                } catch (CollectionAssertException cae) {
                    // A caught CollectionAssertException is wrapped, with its cause, in a
                    // GraphAssertException only when no message was given; otherwise the loop
                    // moves on to the next pair.
                    if (string.IsNullOrEmpty(message)) {
                        throw new GraphAssertException("differen properties", cae);    
                    }                    
                }
            }

            for (int i = 0; i < expectedEdges.Count; i++) {
                try {
                    GraphElementAssert.AreEqual(expectedEdges[i], actualEdges[i]);
                } catch (CollectionAssertException cae) {
                    if (string.IsNullOrEmpty(message)) {
                        throw new GraphAssertException("differen properties", cae);    
                    }                    
                }
            }
        }
    }

    /// <summary>
    /// Unlike the version above, this comparison ignores order. Nodes are found by Equals and then
    /// compared by properties, and edges are only found by Equals.
    /// </summary>
    public static class GraphAssert<TGraph, TNode, TEdge> where TGraph : IGraph<TGraph, TNode, TEdge> where TNode : INode where TEdge : IEdge<TNode>
    {
        public static void AreEqual(TGraph expected, TGraph actual, string message = null)
        {
            if (expected.Nodes.Count() != actual.Nodes.Count()) {
                if (string.IsNullOrEmpty(message)) {
                    throw new GraphAssertException("different number of nodes");
                }

                throw new GraphAssertException(message);
            }

            var expectedNodes = expected.Nodes.GetEnumerator();
            var actualNodes = actual.Nodes.ToList();

            while (expectedNodes.MoveNext()) {
                var expectedNode = expectedNodes.Current;
                // Any actual node equal to the expected one counts as a match, so one actual node
                // can match several expected nodes.
                var actualNode = actualNodes.FirstOrDefault(n => n.Equals(expectedNode));

                if (null == actualNode) {
                    throw new GraphAssertException("expected node not found");
                }

                // Checks properties as well as equality, and throws GraphElementAssertException if
                // they differ.
                GraphElementAssert.AreEqual(expectedNode, actualNode);
            }

            // The edge count is checked only after every node has matched, so a node failure is
            // reported first.
            if (expected.Edges.Count() != actual.Edges.Count()) {
                if (string.IsNullOrEmpty(message)) {
                    throw new GraphAssertException("different number of edges");
                }

                throw new GraphAssertException(message);
            }

            var expectedEdges = expected.Edges.GetEnumerator();
            var actualEdges = actual.Edges.ToList();

            // Edges need only an Equals match in actual; their properties are not compared.
            while (expectedEdges.MoveNext()) {
                var expectedEdge = expectedEdges.Current;
                var actualEdge = actualEdges.FirstOrDefault(n => n.Equals(expectedEdge));

                if (null == actualEdge) {
                    throw new GraphAssertException("expected node not found");
                }
            }
        }
    }
}
