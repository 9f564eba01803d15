/*
 * Depth-first topological sort. Visit marks a node Temporary, visits its dependents, then marks it
 * Permanent and puts it at the front of the result, so each node comes before every node reachable
 * from it through getDependentNodes. The marks live in the caller's Marking objects, so they must
 * start at None, and they persist across Sort calls.
 */
namespace Cyravex.Algorithms.TopologicalSort
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class TopologicalSorter<TNode>
    {
        private readonly Func<TNode, IEnumerable<TNode>> _getDependentNodes;
        private readonly Func<TNode, Marking> _getMarking;
        private readonly IEnumerable<TNode> _inputNodes;
        private LinkedList<TNode> _result;

        public TopologicalSorter (IEnumerable<TNode> inputNodes, Func<TNode, IEnumerable<TNode>> getDependentNodes,
            Func<TNode, Marking> getMarking)
        {
            _inputNodes = inputNodes;
            _getDependentNodes = getDependentNodes;
            _getMarking = getMarking;
        }

        public IEnumerable<TNode> Sort ()
        {
            _result = new LinkedList<TNode>();

            foreach (var inputNode in _inputNodes)
            {
                if (_getMarking(inputNode).Level == MarkingLevel.None)
                {
                    Visit(inputNode);
                }
            }
            return _result;
        }

        private void Visit (TNode node)
        {
            try
            {
                var marking = _getMarking(node);

                // Temporary means the node is on the current path, so an edge back to it closes a
                // cycle.
                if (marking.Level == MarkingLevel.Temporary)
                {
                    throw new DetectedCycleException<TNode>("Detected a cycle during topological sort.");
                }
                if (marking.Level == MarkingLevel.None)
                {
                    marking.Level = MarkingLevel.Temporary;
                    foreach (var dependendNode in _getDependentNodes(node))
                    {
                        Visit(dependendNode);
                    }
                    marking.Level = MarkingLevel.Permanent;
                    _result.AddFirst(node);
                }
            }
            catch (DetectedCycleException<TNode> exception)
            {
                // Each frame adds its node until the list has two or more entries and its first
                // equals its last. For A→B→A the frames add A, B, A, giving [A, B, A], and any
                // outer frames add nothing.
                if (2 > exception.Cycle.Count ||
                    (object)exception.Cycle.First() != (object)exception.Cycle.Last())
                {
                    exception.Cycle.Add(node);
                }
                throw;
            }
        }
    }
}
