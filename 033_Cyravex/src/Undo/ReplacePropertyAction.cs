/*
 * Sets the key to the new value and returns the same container. The old value is not consulted, so
 * ReplacePatch undoes the change just by passing the two values swapped. A null key throws.
 */
using System;
using Cyravex.Collections.Generic;

namespace Cyravex.Undo
{
    public class ReplacePropertyAction<TKey, TValue> : IPatchReplaceAction<IKeyValueContainer<TKey, TValue>, TKey, TValue>
    {
        public IKeyValueContainer<TKey, TValue> Execute(AbstractPatch<IKeyValueContainer<TKey, TValue>> patch, TKey location, TValue oldValue, TValue newValue)
        {
            if (null == patch)
            {
                throw new ArgumentNullException("patch");
            }

            if ((object)default(TKey) == (object)location)
            {
                throw new ArgumentNullException("location");
            }

            patch.Value.Properties.SetKeyValue(location, newValue);

            return patch.Value;
        }
    }
}
