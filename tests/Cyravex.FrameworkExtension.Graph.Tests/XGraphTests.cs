/*
 * Tests the XGraph, XNode and XEdge model and XGraphFactory, and provides the Node, Link and Chain
 * builders that ActionAndMergeTests imports statically. Adding an edge to a graph also adds its
 * end nodes and registers the edge in both nodes' Edges lists. Most tests therefore build the
 * chain a -> b -> c with only a added directly as a root. They then check how removal, sub-graphs,
 * cloning, clearing and change recording treat the nodes and their edge lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.FrameworkExtension.Graph;
using Cyravex.Graph;
using Cyravex.Transaction;
using Xunit;

namespace Cyravex.FrameworkExtension.Graph.Tests
{
    public class XGraphTests
    {
        /// <summary>
        /// Nodes get only an Id, while edges get only their two ends and no Id.
        /// </summary>
        internal static XNode Node(string id) => new XNode { Id = id };

        internal static XEdge Link(IXNode source, IXNode target) => new XEdge { Source = source, Target = target };

        static string Ids(IEnumerable<IGraphElement> elements) => string.Join(",", elements.Select(e => e.Id));

        // a -> b -> c
        internal static XGraph Chain(out XNode a, out XNode b, out XNode c)
        {
            var graph = new XGraph();
            a = Node("a"); b = Node("b"); c = Node("c");
            graph.AddRootNode(a);
            // Only a is added directly; b and c enter the graph through the two edges.
            graph.AddNode(Link(a, b), Link(b, c));
            return graph;
        }

        [Fact]
        public void Build_AddsEdgeEndsAndWiresEdgesIntoBothNodes()
        {
            var graph = Chain(out var a, out var b, out var c);

            Assert.Equal("a,b,c", Ids(graph.Nodes));
            Assert.Equal(2, graph.Edges.Count());
            Assert.Equal(2, b.Edges.Count());
            Assert.Equal("a", Ids(graph.RootNodes));
            Assert.Equal("c", Ids(graph.GetNodesFromOutgoingEdges(b)));
            // A breadth-first search over incoming edges from c visits b and then a, and leaves
            // out c itself.
            Assert.Equal("b,a", Ids(graph.SearchBreathFirstIncoming(c)));
            Assert.True(graph.ExistsDirectedEdge(a, b));
            Assert.False(graph.ExistsDirectedEdge(b, a));
        }

        [Fact]
        public void RemoveNode_UnwiresItsEdgesFromNeighboursAndRejectsUnknownNodes()
        {
            var graph = Chain(out var a, out var b, out var c);
            graph.RemoveNode(b);

            Assert.Empty(graph.Edges);
            Assert.Empty(a.Edges);
            Assert.Empty(c.Edges);
            // Once b is gone, a remains a root and c is expected among the roots as well.
            Assert.Equal("a,c", Ids(graph.RootNodes));
            Assert.Throws<GraphException>(() => graph.RemoveNode(Node("x")));
        }

        [Fact]
        public void SubGraph_KeepsOnlyEdgesBetweenItsNodesAndRootsAtTheStart()
        {
            var graph = Chain(out var a, out var b, out var c);
            var d = Node("d");
            graph.AddNode(Link(b, d));

            // The sub-graph follows outgoing edges from b, so a and the a -> b edge are left out
            // and b is its only root.
            var sub = graph.CreateSubGraphFromOutgoingEdges(b);
            var filtered = new XGraph();
            // The predicate rejects the b -> d edge, so d is never reached and only b, c and one
            // edge are copied.
            filtered.AddObjectGraph(b, AggregationType.All, e => e.Target != d);

            Assert.Equal("b,c,d", Ids(sub.Nodes));
            Assert.Equal(2, sub.Edges.Count());
            Assert.Equal("b", Ids(sub.RootNodes));
            Assert.Empty(sub.GetIncomingEdges(b));
            Assert.Equal("b,c", Ids(filtered.Nodes));
            Assert.Single(filtered.Edges);
        }

        [Fact]
        public void CloneGraph_CopiesNodesAndEdgesOntoTheCopies()
        {
            var source = Chain(out var a, out var b, out var c);
            var factory = new XGraphFactory();

            // Without a predicate, the clone keeps the ids but consists of new instances wired to
            // each other. With the predicate n => true, every node and edge of the clone gets an
            // id that differs from the source's.
            var same = factory.CloneGraph(source, new XGraph());
            var renewed = factory.CloneGraph(source, new XGraph(), n => true);

            Assert.Equal("a,b,c", Ids(same.Nodes));
            Assert.DoesNotContain(same.Nodes, n => ReferenceEquals(n, a));
            Assert.True(same.Edges.All(e => same.Nodes.Any(n => ReferenceEquals(n, e.Source)) && same.Nodes.Any(n => ReferenceEquals(n, e.Target))));
            Assert.Equal("a", Ids(same.RootNodes));
            // The source is left untouched, and a still holds just its single edge.
            Assert.Equal(1, a.Edges.Count());
            Assert.Empty(renewed.Nodes.Select(n => n.Id).Intersect(new[] { "a", "b", "c" }));
            Assert.Empty(renewed.Edges.Select(e => e.Id).Intersect(source.Edges.Select(e => e.Id)));
            Assert.Equal(2, renewed.Edges.Count());
        }

        [Fact]
        public void CreateGraphFromPrototype_CopiesTheRootsTreeWithNewIds()
        {
            var source = Chain(out var a, out var b, out var c);
            var mappings = new Dictionary<IXNode, IXNode>();

            // The dictionary is filled with each source node mapped to its copy, which lets the
            // test follow b's copy on to the copy of c.
            var copy = new XGraphFactory().CreateGraphFromPrototype(source, mappings);

            Assert.Equal(3, copy.NodesCount);
            Assert.Equal(2, copy.Edges.Count());
            Assert.Same(mappings[a], copy.RootNodes.Single());
            Assert.Equal("c", Ids(copy.GetNodesFromOutgoingEdges(mappings[b]).Select(n => mappings.Single(m => m.Value == n).Key)));
            Assert.Empty(copy.Nodes.Select(n => n.Id).Intersect(new[] { "a", "b", "c" }));
        }

        [Fact]
        public void Clear_DropsTheNodesEdgesUnlessNodesAreKept()
        {
            var graph = Chain(out var a, out var b, out var c);
            var kept = Chain(out var x, out var y, out var z);

            // Clear empties the nodes' edge lists as well, while ClearWithoutDisposingNodes leaves
            // y with both of its edges.
            graph.Clear();
            kept.ClearWithoutDisposingNodes();

            Assert.Empty(graph.Nodes);
            Assert.Empty(b.Edges);
            Assert.Empty(kept.Nodes);
            Assert.Equal(2, y.Edges.Count());
        }

        [Fact]
        public void RecordingStrategy_RecordsGraphNodesAndForwardedNodeEdges()
        {
            // RaiseAggregatesObjectChanged lets changes from nodes reach the graph's
            // ObjectChanged. The handler is attached only after a and b are added, so only the
            // later changes get recorded.
            var graph = new XGraph { RaiseAggregatesObjectChanged = true };
            var strategy = new XGraphRecordingStrategy();
            var a = Node("a");
            var b = Node("b");
            graph.AddNode(a);
            graph.AddNode(b);
            graph.ObjectChanged += (s, e) => strategy.AddObject(s, e);

            graph.AddNode(Node("c"));
            graph.AddEdge(Link(a, b));

            var records = strategy.RecordedObjects.Select(r => r.ToList()).ToList();
            // Adding c produces a first record holding two objects. Adding the edge then yields
            // one record per end node, a first and b second.
            Assert.Equal(3, records.Count);
            Assert.Equal(2, records[0].Count);
            Assert.Same(a, records[1][0]);
            Assert.Same(b, records[2][0]);
        }

        [Fact]
        public void XNodeAddEdge_RejectsEdgesNotTouchingTheNodeAndSkipsHeldOnes()
        {
            var a = Node("a");
            var b = Node("b");
            var edge = Link(a, b);

            // A second add of the same edge returns false. An edge that does not touch the node,
            // or that has no target, throws XNodeException.
            Assert.True(a.AddEdge(edge));
            Assert.False(a.AddEdge(edge));
            Assert.Throws<XNodeException>(() => Node("x").AddEdge(edge));
            Assert.Throws<XNodeException>(() => a.AddEdge(new XEdge { Source = a }));
        }

        [Fact]
        public void XNodeUpdate_AddsOnlyTheEdgesItLacksAndForwardsTheirChanges()
        {
            var a = Node("a");
            var held = Link(a, Node("b"));
            var added = Link(a, Node("c"));
            a.AddEdge(held);
            var copy = Node("a");
            copy.AddEdge(held, added);
            var changes = new List<IXEdge>();
            a.ObjectChanged += (s, e) => changes.Add(e.Source as IXEdge);

            // Update adds only the edge that a lacks and keeps held once. Clearing the list
            // afterwards isolates the later rename, showing that a now forwards changes of added.
            a.Update(copy);
            changes.Clear();
            added.Name = "link";

            Assert.Equal(new[] { held, added }, a.Edges);
            Assert.Equal(new IXEdge[] { added }, changes);
        }

        [Fact]
        public void XNodeDeepClone_ForwardsChangesOfItsEdges()
        {
            Chain(out var a, out var b, out var c);
            var copy = (XNode)b.DeepClone();
            var changes = new List<IXEdge>();
            copy.ObjectChanged += (s, e) => changes.Add(e.Source as IXEdge);

            var edge = copy.Edges.First();
            edge.Name = "link";
            copy.RemoveEdge(AggregationType.All, edge);

            // Renaming the edge raises one change whose source is the edge. Removing it raises
            // another change whose source is not an edge, which is why null is recorded.
            Assert.Equal(new IXEdge[] { edge, null }, changes);
        }
    }
}
