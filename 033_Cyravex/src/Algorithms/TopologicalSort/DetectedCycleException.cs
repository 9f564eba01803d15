/*
 * Exception that TopologicalSorter throws when it reaches a node still being visited. Cycle
 * gathers the nodes of that cycle as the exception passes back up through the recursive Visit
 * calls.
 */
namespace Cyravex.Algorithms.TopologicalSort
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [Serializable]
    public class DetectedCycleException<TNode> : Exception
    {
        private IList<TNode> _cycle;

        public DetectedCycleException ()
        {
        }

        public DetectedCycleException (string message)
            : base(message)
        {
        }

        public DetectedCycleException (string message, Exception inner)
            : base(message, inner)
        {
        }

        protected DetectedCycleException (SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public IList<TNode> Cycle
        {
            // The list is created on first read, so Cycle is never null.
            get { return _cycle ?? (_cycle = new List<TNode>()); }
        }
    }
}
