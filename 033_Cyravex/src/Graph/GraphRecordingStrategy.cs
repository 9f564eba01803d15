using System.Collections.Generic;
using System.Collections.Specialized;
using Cyravex.ComponentModel;
using Cyravex.Transaction;

namespace Cyravex.Graph
{
    /// <summary>
    /// Records the changes of a graph: one entry { element, action } per node or edge added to or
    /// removed from the graph, and { source, args } for a change of an element.
    /// </summary>
    public class GraphRecordingStrategy : IRecordingStrategy<IEnumerable<object>>
    {
        private readonly List<IEnumerable<object>> _recordedObjects = new List<IEnumerable<object>>();

        public IEnumerable<IEnumerable<object>> RecordedObjects
        {
            get { return _recordedObjects; }
        }

        public void AddObject(object obj, object args)
        {
            var e = args as ObjectChangedEventArgs;
            if (null == e)
            {
                return;
            }

            // Changes of the graph's own node and edge collections are split into their elements; a
            // change of an element's properties is kept whole, with the element.
            if (obj is IGraph && e.Action == ObjectChangedAction.CollectionChanged && e.Source == obj && null != e.NotifyCollectionChangedEventArgs)
            {
                Add(e.NotifyCollectionChangedEventArgs.OldItems, NotifyCollectionChangedAction.Remove);
                Add(e.NotifyCollectionChangedEventArgs.NewItems, NotifyCollectionChangedAction.Add);
                return;
            }

            _recordedObjects.Add(new List<object> { e.Source, e });
        }

        public void Clear()
        {
            _recordedObjects.Clear();
        }

        private void Add(System.Collections.IList items, NotifyCollectionChangedAction action)
        {
            if (null == items)
            {
                return;
            }

            foreach (var item in items)
            {
                _recordedObjects.Add(new List<object> { item, action });
            }
        }
    }
}
