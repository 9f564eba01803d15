/*
 * Writes the value under the given key through SetKeyValue and returns the same container, changed
 * in place. A null key throws ArgumentNullException before anything is written.
 */
using System;
using Cyravex.Collections.Generic;

namespace Cyravex.Undo
{
    public class SetPropertyAction<TKey, TValue> : IPatchAction<IKeyValueContainer<TKey, TValue>, TKey, TValue>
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

            patch.Value.Properties.SetKeyValue(location, value);

            return patch.Value;
        }
    }
}
