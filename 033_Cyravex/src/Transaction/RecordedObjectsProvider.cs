/*
 * Stores the enumerable passed in and returns that same reference from RecordedObjects, so any
 * enumeration happens in the caller, and null is returned as null.
 */
using System.Collections.Generic;

namespace Cyravex.Transaction
{
    /// <summary>
    /// Holds recorded objects for transactions.
    /// </summary>
    public class RecordedObjectsProvider<T> : IRecordedObjectsProvider<T>
    {
        private readonly IEnumerable<T> _recordedObjects;
        public RecordedObjectsProvider(IEnumerable<T> recordedObjects)
        {
            _recordedObjects = recordedObjects;
        }
        public IEnumerable<T> RecordedObjects
        {
            get { return _recordedObjects; }
        }
    }
}
