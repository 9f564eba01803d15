/*
 * Breadth-first traversal over a graph that is known only through a children function. Starting
 * from one node, it lazily yields the reachable nodes in order of distance and stops right after
 * yielding a node that matches the end value. Node-to-node and node-to-end comparisons come from
 * the optional AreEqual and EndEquals delegates, with default comparisons in InternalAreEqual and
 * InternalEndEquals otherwise. Nothing runs until the result is enumerated, and each enumeration
 * starts a fresh queue and visited list.
 */
namespace Cyravex.Algorithms
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class BreathFirstSearch<TSearch, TEnd> : IHierarchicalSearch<TSearch, TEnd>
    {
        /// <summary>
        /// Only children is required; a null areEqual or endEquals leaves the default comparisons
        /// in InternalAreEqual and InternalEndEquals in effect.
        /// </summary>
        public BreathFirstSearch (Func<TSearch, TSearch, bool> areEqual, Func<TSearch, TEnd, bool> endEquals,
            Func<TSearch, IEnumerable<TSearch>> children)
        {
            if (null == children)
            {
                throw new ArgumentNullException(nameof(children));
            }
            AreEqual = areEqual;
            Children = children;
            EndEquals = endEquals;
        }

        public BreathFirstSearch (Func<TSearch, TSearch, bool> areEqual, Func<TSearch, IEnumerable<TSearch>> children)
            : this(areEqual, null, children)
        {
        }

        public BreathFirstSearch (Func<TSearch, IEnumerable<TSearch>> children)
            : this(null, null, children)
        {
        }

        public Func<TSearch, TSearch, bool> AreEqual
        {
            get; set;
        }

        public Func<TSearch, IEnumerable<TSearch>> Children { get; private set; }

        public Func<TSearch, TEnd, bool> EndEquals
        {
            get; set;
        }

        public IEnumerable<TSearch> SearchOutgoing (TSearch start, TEnd end)
        {
            // For a value-type TSearch, this rejects a start equal to its default, e.g. 0 for int,
            // because that value is compared like any other node.
            if (InternalAreEqual(default(TSearch), start))
            {
                throw new ArgumentNullException(nameof(start));
            }

            var visitedNodes = new List<TSearch>();
            var queue = new Queue<TSearch>();
            queue.Enqueue(start);
            visitedNodes.Add(start);

            while (0 < queue.Count)
            {
                var node = queue.Dequeue();

                // Nodes are marked visited when enqueued, so a node reachable along several
                // paths is queued and yielded only once.

                if (!InternalEndEquals(default(TSearch), end) && InternalEndEquals(node, end))
                {
                    // A matching node is yielded without expanding its children, and the sequence
                    // then ends; a null end never matches, so the whole reachable graph is
                    // produced.
                    yield return node;
                    yield break;
                }

                // Visited membership is a linear scan with InternalAreEqual, so AreEqual decides
                // which children count as already seen, at a cost that grows with every visited
                // node.
                foreach (var targetNode in Children(node))
                {
                    if (
                        !visitedNodes.Any(visited => InternalAreEqual(visited, targetNode)))
                    {
                        queue.Enqueue(targetNode);
                        visitedNodes.Add(targetNode);
                    }
                }
                yield return node;
            }

            visitedNodes.Clear();
        }

        protected bool InternalAreEqual (TSearch a, TSearch b)
        {
            // Null never equals anything here, not even another null.
            if (null == (object)a || null == (object)b)
            {
                return false;
            }

            if (null != AreEqual)
            {
                return AreEqual.Invoke(a, b);
            }

            // Without AreEqual, reference types compare by reference and value types by value.
            return (object)a == (object)b
                || (typeof(TSearch).IsValueType && EqualityComparer<TSearch>.Default.Equals(a, b));
        }

        protected bool InternalEndEquals (TSearch a, TEnd b)
        {
            if (null == (object)a || null == (object)b)
            {
                return false;
            }

            if (null != EndEquals)
            {
                return EndEquals.Invoke(a, b);
            }

            return (object)a == (object)b;
        }
    }
}
