/*
 * Strategy contract that checks whether an object can be inserted, finds its target, and inserts
 * it into given targets.
 */
namespace Cyravex
{
    using System.Collections.Generic;

    public interface IInsertStrategy
    {
        bool CanInsert(object obj);

        object GetTarget(object obj);

        IEnumerable<object> Insert(object obj, params object[] targets);
    }
}
