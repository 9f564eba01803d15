/*
 * Removes the entry for the given key from the container's properties and returns the same
 * container. The value argument is not read, and a null key throws.
 */
using System;
using Cyravex.Collections.Generic;

namespace Cyravex.Undo
{
    public class RemovePropertyAction<TKey, TValue> : IPatchAction<IKeyValueContainer<TKey, TValue>, TKey, TValue>
    {
        public IKeyValueContainer<TKey, TValue> Execute(AbstractPatch<IKeyValueContainer<TKey, TValue>> patch, TKey location, TValue value)
        {
            if (null == patch)
            {
                throw new ArgumentNullException("patch");
            }

            if ((object)default(TKey) == (object)location)
            {
                throw new ArgumentNullException("location");
            }

            patch.Value.Properties.Remove(location);

            return patch.Value;
        }
    }
}
