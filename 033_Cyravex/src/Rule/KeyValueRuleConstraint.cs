/*
 * Constraint result whose object is a key-value pair; it adds nothing to RuleConstraint<T>.
 */
using System.Collections.Generic;

namespace Cyravex.Rule
{
    public class KeyValueRuleConstraint<TKey, TValue> : RuleConstraint<KeyValuePair<TKey, TValue>>
    {
    }
}
