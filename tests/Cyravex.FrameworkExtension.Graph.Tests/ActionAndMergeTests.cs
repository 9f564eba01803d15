/*
 * Tests the patch actions that edit an XGraph and the MergeTool that combines two graphs. Each
 * action runs against a Patch over the graph, with a location such as a property key or an edge
 * end name, and an element as its value. Step pairs an action with its inverse, so a test can
 * apply it and then undo it. The merge tests build the left graph from the a -> b -> c chain and
 * check which node instances, edges and ids end up in the right graph.
 */
using System;
using System.Linq;
using Cyravex.FrameworkExtension.Graph.Actions;
using Cyravex.Graph;
using Cyravex.Undo;
using Xunit;
using static Cyravex.FrameworkExtension.Graph.Tests.XGraphTests;

namespace Cyravex.FrameworkExtension.Graph.Tests
{
    public class ActionAndMergeTests
    {
        /// <summary>
        /// Wraps a root patch over the graph in a child patch that carries the location, value,
        /// action and inverse; the tests then call Action and InverseAction on it.
        /// </summary>
        static Patch<IXGraph, object, IGraphElement> Step(IXGraph graph, object location, IGraphElement value,
            IPatchAction<IXGraph, object, IGraphElement> action, IPatchAction<IXGraph, object, IGraphElement> inverse)
            => new Patch<IXGraph, object, IGraphElement>(new Patch<IXGraph, object, IGraphElement>(graph), location, value, action, inverse);

        [Fact]
        public void EdgeActions_AddTheEdgeAndUndoRemovesIt()
        {
            var graph = new XGraph();
            var a = Node("a");
            var b = Node("b");
            graph.AddNode(a);
            var edge = Link(a, b);
            // Only a is in the graph, so adding the edge must bring its target b in as well.
            var step = Step(graph, null, edge, new AddXEdgeAction(), new RemoveXEdgeAction());

            step.Action();
            Assert.True(graph.ExistsEdge(edge));
            Assert.True(graph.ExistsNode(b));

            // Undo removes the edge from the graph and also from the edge lists of both its ends.
            step.InverseAction();
            Assert.False(graph.ExistsEdge(edge));
            Assert.Empty(a.Edges);
            Assert.Empty(b.Edges);
        }

        [Fact]
        public void RemoveNodeAction_RemovesANodeAndIgnoresOtherValues()
        {
            var graph = Chain(out var a, out var b, out var c);

            var patch = new Patch<IXGraph, object, IGraphElement>(graph);
            // An edge is passed first and the node action ignores it, so only removing b changes
            // the node count from 3 to 2.
            new RemoveXNodeAction().Execute(patch, null, c.Edges.Single());
            new RemoveXNodeAction().Execute(patch, null, b);

            Assert.Equal(2, graph.NodesCount);
            Assert.False(graph.ExistsNode(b));
        }

        [Fact]
        public void PropertyActions_SetAndUndoRemoveAFreeProperty()
        {
            var graph = Chain(out var a, out var b, out var c);
            var step = Step(graph, "Color", a, new SetXGraphElementPropertyAction("red"), new RemoveXGraphElementPropertyAction());

            step.Action();
            Assert.Equal("red", a.GetProperty("Color"));

            step.InverseAction();
            Assert.False(a.Properties.ContainsKey("Color"));
        }

        [Fact]
        public void PropertyActions_RejectMissingLocationsAndFailedRemovals()
        {
            var graph = Chain(out var a, out var b, out var c);
            var patch = new Patch<IXGraph, object, IGraphElement>(graph);

            // An empty key is rejected like a missing one. Removing a key the element does not
            // have throws a plain Exception with a fixed message instead of being ignored.
            Assert.Throws<ArgumentNullException>(() => new SetXGraphElementPropertyAction(1).Execute(patch, "", a));
            Assert.Throws<ArgumentNullException>(() => new RemoveXGraphElementPropertyAction().Execute(patch, null, a));
            Assert.Equal("remove property failed.", Assert.Throws<Exception>(() => new RemoveXGraphElementPropertyAction().Execute(patch, "Color", a)).Message);
        }

        [Fact]
        public void SetEdgeNodeAction_RepointsTheNamedEndOnly()
        {
            var graph = Chain(out var a, out var b, out var c);
            var edge = a.Edges.Single();
            var patch = new Patch<IXGraph, object, IGraphElement>(graph);

            // The location names which end of the edge to repoint; Target is accepted, while the
            // lower-case target below throws NotImplementedException.
            new SetXEdgeXNodeAction(c).Execute(patch, "Target", edge);

            Assert.Same(c, edge.Target);
            Assert.Same(a, edge.Source);
            // The constructor takes only a node as the new end, so passing an edge throws
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => new SetXEdgeXNodeAction(edge));
            Assert.Throws<NotImplementedException>(() => new SetXEdgeXNodeAction(b).Execute(patch, "target", edge));
        }

        [Fact]
        public void MergeAddLeftToRight_CopiesMissingEdgesOntoRightsNodes()
        {
            var left = Chain(out var a, out var b, out var c);
            var right = new XGraph();
            var rightA = Node("a");
            right.AddRootNode(rightA);

            // Right starts with its own a. The merge adds b, c and both edges, and the copied a ->
            // b edge starts at right's a rather than at left's.
            MergeTool.Merge(left, right, MergeTool.MergeAction.AddLeftToRight);

            Assert.Equal("a,b,c", string.Join(",", right.Nodes.Select(n => n.Id)));
            Assert.Equal(2, right.Edges.Count());
            Assert.Same(rightA, right.Edges.Single(e => e.Target.Id == "b").Source);
            // Right receives copies and never left's node instances, and left keeps both of its
            // edges.
            Assert.DoesNotContain(right.Nodes, n => ReferenceEquals(n, b));
            Assert.Equal(2, left.Edges.Count());
            Assert.Throws<ArgumentNullException>(() => MergeTool.MergeAddLeftToRight(left, right, null));
        }

        [Fact]
        public void MergeReplaceLeftToRight_TakesLeftAndKeepsRightOnlyParts()
        {
            var left = Chain(out var a, out var b, out var c);
            var right = new XGraph();
            var rightA = Node("a");
            var d = Node("d");
            right.AddRootNode(rightA);
            right.AddNode(Link(rightA, d));

            // Replace puts a new a into right that is neither right's old a nor left's a. That new
            // a keeps right's a -> d edge alongside left's a -> b, which makes three edges in
            // total.
            MergeTool.Merge(left, right, MergeTool.MergeAction.ReplaceLeftToRight);

            var newA = right.GetNode("a");
            Assert.Equal("a,b,c,d", string.Join(",", right.Nodes.Select(n => n.Id).OrderBy(id => id)));
            Assert.NotSame(rightA, newA);
            Assert.NotSame(a, newA);
            Assert.Equal("b,d", string.Join(",", right.GetNodesFromOutgoingEdges(newA).Select(n => n.Id).OrderBy(id => id)));
            Assert.Equal(3, right.Edges.Count());
        }

        [Fact]
        public void MergeWithPredicate_DropsMatchingLeftOnlyNodesFirst()
        {
            var left = Chain(out var a, out var b, out var c);
            var right = new XGraph();
            right.AddRootNode(Node("a"));

            // The predicate runs on left before the merge. c matches and is removed from left
            // itself, so neither c nor the b -> c edge reaches right.
            MergeTool.Merge(left, right, MergeTool.MergeAction.AddLeftToRight, n => n.Id == "c");

            Assert.False(left.ExistsNode(c));
            Assert.Equal("a,b", string.Join(",", right.Nodes.Select(n => n.Id)));
            Assert.Single(right.Edges);
        }

        [Fact]
        public void MergeNodes_ReplacesRightNodesByLeftCopiesKeepingRightEdges()
        {
            var left = new XGraph();
            var leftA = Node("a");
            leftA.Name = "new";
            left.AddNode(leftA);
            var right = new XGraph();
            var rightA = Node("a");
            var d = Node("d");
            right.AddNode(Link(rightA, d));

            // MergeNodes replaces right's a with a copy of left's a that carries its name. Right's
            // a -> d edge moves onto the copy, and the old node is left without edges.
            MergeTool.MergeNodes(left, right);

            var newA = right.GetNode("a");
            Assert.Equal("new", newA.Name);
            Assert.NotSame(leftA, newA);
            Assert.Same(newA, right.Edges.Single().Source);
            Assert.Empty(rightA.Edges);
        }
    }
}
