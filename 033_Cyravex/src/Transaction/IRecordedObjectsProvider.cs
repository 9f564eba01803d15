/*
 * Exposes the recorded objects, covariant in their type T.
 */
using System.Collections.Generic;

namespace Cyravex.Transaction
{
    public interface IRecordedObjectsProvider<out T>
    {
        IEnumerable<T> RecordedObjects { get; }
    }
}
