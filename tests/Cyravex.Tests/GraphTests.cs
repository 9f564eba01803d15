/*
 * Exercises the in-house graph library through small fixed graphs, mostly the tree built by
 * CreateTree. Each test builds its own graph, so no state is shared between tests. The tests cover
 * node and edge bookkeeping and breadth- and depth-first searches over outgoing or incoming edges.
 * They also cover GraphPath queries, aggregation filters, cloning, factory prototypes, XML and
 * binary round trips, and change notification.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Graph;
using Cyravex.Graph.Algorithms;
using Xunit;

namespace Cyravex.Tests
{
    public class GraphTests
    {
        // a -> b -> d, a -> c
        static Graph.Graph CreateTree(out Node a, out Node b, out Node c, out Node d)
        {
            // Every test that calls this gets four fresh nodes with new Ids. Later asserts compare
            // by Id or by reference, so nothing carries over between tests.
            var graph = new Graph.Graph();
            var factory = new GraphFactory();
            a = new Node { Name = "a" }; b = new Node { Name = "b" }; c = new Node { Name = "c" }; d = new Node { Name = "d" };
            foreach (var node in new[] { a, b, c, d }) graph.AddNode(node);
            graph.AddEdge(factory.CreateEdge(a, b));
            graph.AddEdge(factory.CreateEdge(a, c));
            graph.AddEdge(factory.CreateEdge(b, d));
            return graph;
        }

        /// <summary>
        /// Joins node names with commas, so order matters: "b,c" and "c,b" fail each other's
        /// asserts.
        /// </summary>
        static string Names(IEnumerable<INode> nodes) => string.Join(",", nodes.Select(n => n.Name));

        [Fact]
        public void AddConnectFind_KnowsDirectionRootsAndIds()
        {
            var graph = CreateTree(out var a, out var b, out var c, out var d);
            // Adding a node that is already present must not duplicate it; the count below stays
            // 4.
            graph.AddNode(a);

            Assert.Equal(4, graph.Nodes.Count());
            Assert.Equal("b,c", Names(graph.GetNodesFromOutgoingEdges(a)));
            Assert.Equal("a", Names(graph.GetNodesFromIncomingEdges(b)));
            Assert.True(graph.ExistsDirectedEdge(a, b));
            Assert.False(graph.ExistsDirectedEdge(b, a));
            // ExistsEdge ignores direction, unlike ExistsDirectedEdge just above it.
            Assert.True(graph.ExistsEdge(b, a));
            Assert.Same(c, graph.GetNode(c.Id));
            // Only a has no incoming edge, so it is the sole root.
            Assert.Equal("a", Names(graph.RootNodes));
        }

        [Fact]
        public void RemoveNode_TakesItsEdgesAndRejectsUnknownNodes()
        {
            var graph = CreateTree(out var a, out var b, out var c, out var d);
            // Removing b also drops a->b and b->d, leaving just a->c. That leaves d without an
            // incoming edge, so d becomes a root beside a.
            graph.RemoveNode(b);

            Assert.Single(graph.Edges);
            Assert.Equal("a,d", Names(graph.RootNodes));
            Assert.Throws<GraphException>(() => graph.RemoveNode(new Node()));
        }

        [Fact]
        public void Search_WalksBreadthOrDepthFirstAndStopsAtTheEnd()
        {
            var graph = CreateTree(out var a, out var b, out var c, out var d);

            // The start node a is not yielded. Breadth-first lists both children (b,c) before the
            // grandchild d; depth-first follows b down to d before c.
            Assert.Equal("b,c,d", Names(Search.BreathFirst.OutgoingNodes(graph, a)));
            Assert.Equal("b,d,c", Names(Search.DepthFirst.OutgoingNodes(graph, a)));
            // With c as the end node, the walk yields b and stops on reaching c, which is itself
            // left out.
            Assert.Equal("b", Names(Search.BreathFirst.OutgoingNodes(graph, a, c)));
            Assert.Equal("b,a", Names(graph.SearchBreathFirstIncoming(d)));
            // The edge filter rejects a->b, so b and its child d are never reached and only c
            // remains.
            Assert.Equal("c", Names(Search.BreathFirst.OutgoingNodes(graph, a, e => e.Target != b)));
        }

        [Fact]
        public void BreathFirstSearch_YieldsAnEdgeReachedOverTwoPathsOnce()
        {
            // a -> b -> d -> e, a -> c -> d
            var graph = CreateTree(out var a, out var b, out var c, out var d);
            var e = new Node { Name = "e" };
            graph.AddNode(e);
            var factory = new GraphFactory();
            graph.AddEdge(factory.CreateEdge(c, d));
            graph.AddEdge(factory.CreateEdge(d, e));

            // The five edges are a->b, a->c, b->d, c->d and d->e. The node d is reached twice, but
            // its edge d->e must be yielded once.
            var edges = BreathFirstSearch.OutgoingEdges(graph, a).ToList();

            Assert.Equal(5, edges.Count);
            Assert.Equal(edges.Distinct().Count(), edges.Count);
        }

        [Fact]
        public void GenericBreathFirstSearch_YieldsEachValueNodeOnce()
        {
            // 1 -> 2 -> 4, 1 -> 3 -> 4, 4 -> 1
            var children = new Dictionary<int, int[]> { { 1, new[] { 2, 3 } }, { 2, new[] { 4 } }, { 3, new[] { 4 } }, { 4, new[] { 1 } } };
            // The generic search takes a child function instead of a graph. The cycle 4->1 would
            // revisit 1, so Take(10) caps the enumeration if nodes were repeated.
            var search = new Algorithms.BreathFirstSearch<int, object>(n => children[n]);

            // Unlike the graph searches above, this search yields the start value 1 first.
            Assert.Equal(new[] { 1, 2, 3, 4 }, search.SearchOutgoing(1, null).Take(10));
        }

        [Fact]
        public void GraphPath_WithSeveralTerms_ReturnsTheLastTermsElement()
        {
            var graph = CreateTree(out var a, out var b, out var c, out var d);

            // The first term selects a and the second selects b; only the last term's match is
            // returned.
            var found = Graph.GraphPathValues.GraphPathHelper<IGraph, INode, IEdge>.GetGraphElements(
                graph, "GraphPath{G{Id=" + a.Id + "} G{Id=" + b.Id + "}}", null);

            Assert.Same(b, found.Single());
        }

        [Fact]
        public void GraphPath_EdgeTerm_ReadsTypeApartFromTargetType()
        {
            var graph = CreateTree(out var a, out var b, out var c, out var d);

            // TargetType and Type are read as separate criteria. All three tree edges have the
            // default types, so all three match.
            var found = Graph.GraphPathValues.GraphPathHelper<IGraph, INode, IEdge>.GetGraphElements(
                graph, "GraphPath{E{TargetType='Node' Type='Edge'}}", null);

            Assert.Equal(3, found.Count());
        }

        [Fact]
        public void GraphPath_EdgeTermAfterAnEmptyMatch_FindsNothing()
        {
            var graph = CreateTree(out var a, out var b, out var c, out var d);

            // The first term matches no edge, so the second has nothing to continue from and the
            // result is empty.
            var found = Graph.GraphPathValues.GraphPathHelper<IGraph, INode, IEdge>.GetGraphElements(
                graph, "GraphPath{E{TargetType='Other'} E{Type='Edge'}}", null);

            Assert.Empty(found);
        }

        [Fact]
        public void Aggregation_FiltersEdgesAndCountsUnsetAsComposite()
        {
            var graph = CreateTree(out var a, out var b, out var c, out var d);
            // This edge is marked Shared, while the factory-made tree edges carry no explicit
            // aggregation.
            var shared = new Edge { Source = a, Target = d, Aggregation = AggregationType.Shared };
            graph.AddEdge(shared);

            // Without an aggregation argument only composite edges are followed, so the shared
            // a->d is skipped.
            Assert.Equal("b,c", Names(graph.GetNodesFromOutgoingEdges(a)));
            Assert.Equal("d", Names(graph.GetNodesFromOutgoingEdges(a, AggregationType.Shared)));
            Assert.Equal("b,c,d", Names(graph.GetNodesFromOutgoingEdges(a, AggregationType.All)));
            Assert.False(shared.IsOfAggregation(AggregationType.Composite));
            // A fresh edge with aggregation unset does not count as Shared; the test treats unset
            // as composite.
            Assert.False(new Edge().IsOfAggregation(AggregationType.Shared));
        }

        [Fact]
        public void Clone_CopiesNodesAndRejoinsTheCopiedEdges()
        {
            var graph = CreateTree(out var a, out var b, out var c, out var d);
            // Checks that free properties survive the clone, not just Name and Id.
            a.Properties.SetKeyValue("Color", "red");

            var clone = (IGraph)graph.Clone();
            var cloneA = clone.GetNode(a.Id);

            Assert.NotSame(a, cloneA);
            Assert.Equal("red", cloneA.Properties["Color"]);
            Assert.Equal("b,c", Names(clone.GetNodesFromOutgoingEdges(cloneA)));
            // The clone's edges must point at the cloned nodes, never at the originals.
            Assert.NotSame(b, clone.GetNodesFromOutgoingEdges(cloneA).First());
            Assert.Equal(3, clone.Edges.Count());
        }

        [Fact]
        public void FactoryPrototypes_GetNewIdsAndSubGraphsShareElements()
        {
            var graph = CreateTree(out var a, out var b, out var c, out var d);
            var factory = new GraphFactory();

            // A prototype copy keeps the name but gets a new Id, so it can sit in the same graph
            // as b.
            var copy = factory.CreateNodeFromPrototype(b);
            Assert.Equal("b", copy.Name);
            Assert.NotEqual(b.Id, copy.Id);

            var sub = factory.CreateSubGraphFromOutgoingEdges(graph, b);
            Assert.Equal("b,d", Names(sub.Nodes));
            // The subgraph holds the very same d instance rather than a copy.
            Assert.Same(d, sub.Nodes.Last());
        }

        [Fact]
        public void XmlRoundTrip_RestoresNodesEdgesAndProperties()
        {
            var graph = CreateTree(out var a, out var b, out var c, out var d);
            a.Properties.SetKeyValue("Color", "red");
            // Setting one edge to Shared checks that the aggregation is written and read back.
            graph.Edges.First().Aggregation = AggregationType.Shared;

            var element = GraphXmlSerializer.Serialize(graph);
            var read = GraphXmlSerializer.Deserialize(element, new GraphFactory());

            Assert.Equal(graph.Nodes.Select(n => n.Id), read.Nodes.Select(n => n.Id));
            Assert.Equal("red", read.GetNode(a.Id).Properties["Color"]);
            var edge = read.Edges.First();
            Assert.Equal(AggregationType.Shared, edge.Aggregation);
            Assert.Same(read.GetNode(b.Id), edge.Target);
            // Source is stored as structure, so it must not reappear as a free property on the
            // read edge.
            Assert.False(edge.Properties.ContainsKey("Source"));
            // Re-serializing the read graph must give identical XML, showing that nothing is lost
            // or reordered.
            Assert.Equal(element.ToString(), GraphXmlSerializer.Serialize(read).ToString());

            // A Target that names no node fails the Id lookup with KeyNotFoundException. A bare
            // graph element is rejected with the serializer's own exception instead.
            element.Element("edges").Elements().First().SetAttributeValue("Target", "missing");
            Assert.Throws<KeyNotFoundException>(() => GraphXmlSerializer.Deserialize(element, new GraphFactory()));
            Assert.Throws<GraphXmlSerializerException>(() => GraphXmlSerializer.Deserialize(new System.Xml.Linq.XElement("graph"), new GraphFactory()));
        }

        [Fact]
        public void BinarySerialization_RestoresTheGraphAfterDeserialization()
        {
            var graph = CreateTree(out var a, out var b, out var c, out var d);
            var stream = new System.IO.MemoryStream();
            var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            formatter.Serialize(stream, graph);
            // The stream is rewound so Deserialize reads from the start.
            stream.Position = 0;

            var read = (Graph.Graph)formatter.Deserialize(stream);

            Assert.Equal("a,b,c,d", Names(read.Nodes));
            // After binary deserialization, edges must be rejoined to the read nodes, found here
            // by Id.
            Assert.Same(read.GetNode(d.Id), read.GetNodesFromOutgoingEdges(read.GetNode(b.Id)).Single());
        }

        [Fact]
        public void BinarySerialization_KeepsTheFreePropertiesOfANode()
        {
            var node = new Node { Name = "a" };
            node.Properties.SetKeyValue("Color", "red");

            var read = (Node)node.DeepClone();

            Assert.Equal("a", read.Name);
            Assert.Equal("red", read.Properties["Color"]);
        }

        [Fact]
        public void GraphElement_RejectsNonScalarPropertiesAndReportsChanges()
        {
            var node = new Node();
            var changes = new List<string>();
            // Records the changed property name when there is one, otherwise the change action.
            node.ObjectChanged += (s, e) => changes.Add(e.PropertyChangedEventArgs?.PropertyName ?? e.Action.ToString());

            node.Name = "n";
            node.Properties.SetKeyValue("Size", 3);
            // With notification off, the rename to "m" must raise nothing, so only two entries are
            // expected.
            node.NotificationEnabled = false;
            node.Name = "m";

            Assert.Equal(new[] { "Name", "CollectionChanged" }, changes);
            // A list value is rejected as non-scalar, and the failed Add must leave no key behind.
            Assert.Throws<ArgumentOutOfRangeException>(() => node.Properties.Add("Nodes", new List<INode>()));
            Assert.False(node.Properties.ContainsKey("Nodes"));
        }

        [Fact]
        public void RaiseAggregatesObjectChanged_PassesElementChangesOn()
        {
            var graph = CreateTree(out var a, out var b, out var c, out var d);
            var count = 0;
            graph.ObjectChanged += (s, e) => count++;

            // This rename happens before forwarding is switched on, so it is not counted. The
            // later rename and AddNode make the count 2.
            a.Name = "x";
            graph.RaiseAggregatesObjectChanged = true;
            a.Name = "y";
            graph.AddNode(new Node());

            Assert.Equal(2, count);
        }
    }
}
